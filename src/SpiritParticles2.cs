/*
 * Keeps a fixed pool of LivingParticle trails that spawn at a moving driver point and are drawn
 * with immediate-mode GL after the camera renders. Update reads the driver (optionally the mouse)
 * and enables idle pooled particles at a throttled rate. It then ages every active particle, trims
 * its points near death and appends a new point moved by acceleration, pursuit of the driver and
 * simplex noise. OnPostRender reads the same array to draw each trail as plain line segments or as
 * a quad-strip ribbon, so the component must sit on a camera. Start must run first, since it sizes
 * the pool from particleCount and segmentCount.
 */
using UnityEngine;

public class SpiritParticles2 : MonoBehaviour {	
	public bool shouldUseMousePos;
	public bool hasFirstPos = false;	
	public LivingParticle[] livingParticles;
	public MoveMode moveMode;
	public bool shouldContinuouslyUpdateParticleDir = false; //for if the driver object is directly controlling particle movement, as the particle moves the direction of travel is set to the most recent delta, good for making light blobs follow driver movement but not good for generating particle clouds
	
	//preferences
	//-memory footprint
	public int particleCount = 40;
	/// <summary>
	/// Each particle holds segmentCount + 1 points, and values above 1 also turn on the end-of-life
	/// trimming in Update.
	/// </summary>
	public int segmentCount = 1;
	public float emitRate = 0.001f; //number of seconds between new particle emits
	//-rendering
	public LineMode lineMode;
	public Material lineMaterial; //for the line renderering
	public Material thickLineMat;
	public float thickLineWidth = 0.1f;
	public float noiseAmount = 0.07f;
	public float noiseScale = 0.5f;
	//-motion
	public float moveSpeed = 0.175f; //speed of particle travel away from the driver
	public float lifespan = 1.5f; //length of time that particles live
	public float randOffsetAmount = 0.1f;
	//-ribbon rendering
	public RibbonNormalsMode ribbonNormalsMode = RibbonNormalsMode.Averaged;
	public Vector3 pointToFace = Vector3.zero;
	//-position driving
	public Vector3 driverPos;
	/// <summary>
	/// Driver position from the previous frame; comparing against it detects movement and gives the
	/// travel direction delta.
	/// </summary>
	Vector3 prevPos;	
	Vector3 delta; //direction of motion in update loop

	//timers
	float lastEmitTime;

	void Start () {
		livingParticles = new LivingParticle[particleCount];
		for (int i=0; i<livingParticles.Length; i++) {
			LivingParticle lp = new LivingParticle();
			lp.pointCount = segmentCount + 1; //need to add one because the initial initialization will not be with the point count because the segmentCount will not have been set
			lp.Init();
			lp.lifespan = lifespan;
			livingParticles[i] = lp;
		}
		hasFirstPos = false;
		lastEmitTime = 0;
	}
	
	void Update () {
		if (shouldUseMousePos) {
			// Projects the cursor to a point 5 world units in front of the main camera.
			driverPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,5));
		}
		
		//check to see if should emit new point
		if ((driverPos != prevPos) || (moveMode == MoveMode.Manual)) {
			if (!hasFirstPos) {
				prevPos = driverPos;
				hasFirstPos = true; //used to catch the first move from a nonexisting pos
			} else {
				// Throttle: Time.time must pass lastEmitTime by more than emitRate seconds.
				if (Time.time - emitRate > lastEmitTime) { //enough time has elapsed for a new point
					delta = (driverPos - prevPos).normalized;
					int loopsCompleted = 0;
					for (int i=0; i<livingParticles.Length; i++) {
						LivingParticle lp = livingParticles[i];
						if (!lp.isEnabled) {
							lp.isEnabled = true;
							if (moveMode != MoveMode.Manual) {
								lp.dir = delta;
								lp.NewPoint(driverPos + Random.insideUnitSphere*randOffsetAmount);
							}
							loopsCompleted++;
							// Caps enables per emit at deltaTime times particleCount/lifespan.
							// With 40 particles and a lifespan of 1.5 that rate is 26.7 per
							// second, so a 0.016 s frame gives 0.43 and the loop stops after the
							// first enable, while a 0.05 s frame gives 1.33 and allows two.
							if (loopsCompleted > (Time.deltaTime * (particleCount/lifespan))) {
								break;
							}
						}
					}
					lastEmitTime = Time.time;
				}
				
				//update direction of existing living particles according to the most recent delta
				if (shouldContinuouslyUpdateParticleDir) {
					for (int i=0; i<livingParticles.Length; i++) {
						LivingParticle lp = livingParticles[i];
						if (lp.isEnabled) {
							lp.dir = delta;	
						}
					}
				}
			}
		}
		
		//update positions
		for (int i=0; i<livingParticles.Length; i++) {
			LivingParticle lp = livingParticles[i];
			if (lp.isEnabled) {
				lp.life += Time.deltaTime;
				
				// Only multi-segment trails shrink toward the end of life.
				if (segmentCount > 1) {
					//glow fadeout as the segments get longer near its death
					for (int j=segmentCount; j>0; j--) {
						// Bands of width 0.5/segmentCount step back from the lifespan; with
						// segmentCount 5 and lifespan 1.5, j=5 starts at life 1.0 and j=3 at 1.2.
						// Every band already reached matches, because the upper bound sits above
						// the lifespan. Since j counts down, the smallest matching j wins, so at
						// life 1.25 the trail is cut to 2 points.
						if ((lp.life >= (lp.lifespan - (0.5f/segmentCount*j))) && (lp.life < (lp.lifespan - ((0.5f/segmentCount*j) - 1)))) {
							if (lp.points.Count > 1) {
								while (lp.points.Count > (j - 1)) {
									lp.RemovePoint();
								}
							}
						} 
					}
				}
				
				// Expired particles go back through Init, the same call Start uses to build them,
				// and get no new point this frame.
				if (lp.life > lp.lifespan) {
					lp.Init();
				} else {
					//compute position
					float lerpVal = lp.life / lp.lifespan;
					// Stays zero in Manual mode, where no point is added below.
					Vector3 newPos = Vector3.zero;
					
					if (moveMode == MoveMode.FollowDriver) {
						// Closes 90% of the gap from the newest point to the driver each frame, so
						// the head trails the driver closely.
						newPos = Vector3.Lerp(lp.points[lp.points.Count-1],driverPos,0.9f);
					} else if (moveMode == MoveMode.Acceleration) { //acceleration
						// Sine of the life fraction is positive for the first half of life and
						// negative for the second, so vel builds and then drains back: the
						// particle shoots out and slows down.
						lp.accel = Mathf.Sin(lerpVal*2*Mathf.PI);
						lp.vel += (lp.accel*Time.deltaTime*moveSpeed);
						// vel is used as a distance per frame along dir and is not scaled by
						// deltaTime again.
						newPos = lp.points[lp.points.Count-1] + lp.dir*lp.vel;
					}
					
					if (moveMode != MoveMode.Manual) {
						//move in noise field
						if (lineMode == LineMode.Ribbon) {
							// Spreads particles over five noise units so neighbours do not follow
							// identical paths.
							float noiseVOffset = ((float)i/(float)livingParticles.Length)*5;
							Vector3 noiseVal = new Vector3(
								Simplex.SimplexNoise(3,0.287f,noiseScale*1.2f,newPos.y+newPos.z+noiseVOffset,lerpVal+127.8623f),
								Simplex.SimplexNoise(3,0.287f,noiseScale*1.2f,newPos.x+newPos.z+noiseVOffset,lerpVal+2993.3060f),
								Simplex.SimplexNoise(3,0.287f,noiseScale*1.2f,newPos.x+newPos.y+noiseVOffset,lerpVal+1048.0923f)
							);
							// Noise strength ramps from 15% of noiseAmount at birth to the full
							// amount at death.
							newPos += noiseVal*Mathf.Lerp(noiseAmount*0.15f,noiseAmount,lerpVal);
						}
						
						lp.NewPoint(newPos);
					}
				}
			}
		}
		
		//update previous pos
		prevPos = driverPos;
	}
	
	public enum MoveMode {
		Acceleration,
		FollowDriver,
		Manual
	}
	
	public enum LineMode {
		GLLine,
		Ribbon
	}
	
	public enum RibbonNormalsMode {
		PerQuad,
		Averaged,
		FacePoint
	}
	
	void OnPostRender () {	
		//GLLine rendering
		if (lineMode == LineMode.GLLine) {
			if (livingParticles != null) {
				GL.PushMatrix();
				lineMaterial.SetPass(0);
				GL.Begin(GL.LINES);
				for (int i=0; i<livingParticles.Length; i++) {
					LivingParticle lp = livingParticles[i];
					if (lp.isEnabled) {
						// RGBA carries the index fraction, noiseAmount, the life fraction and
						// noiseScale for the line material, not a fixed tint.
						float colorVal = (float)i/(float)particleCount;
						float lpLife = lp.life/lp.lifespan;
						GL.Color(new Color(colorVal,noiseAmount,lpLife,noiseScale));
						for (int j=0; j<lp.points.Count-1; j++) {
							Vector3 point1 = lp.points[j];
							
							//push most recent point back a frame
							if (j == 0) {
								// Only the first segment's start is pulled back by one frame of
								// motion along dir.
								point1 -= lp.dir * lp.vel;
							}
							
							GL.Vertex(point1);
							GL.Vertex(lp.points[j+1]);
						}
					}
				}
				GL.End();
				GL.PopMatrix();
			}
		
		//ribbon rendering
		} else if (lineMode == LineMode.Ribbon) {
			if (livingParticles != null) {
				GL.PushMatrix();
				thickLineMat.SetPass(0);
				for (int i=0; i<livingParticles.Length; i++) {
					LivingParticle lp = livingParticles[i];
					if (lp.isEnabled) {
						// Each ribbon is its own strip and needs at least two points, since
						// points[1] is read for the tip.
						GL.Begin(GL.QUAD_STRIP);
						
						float colorVal = (float)i/(float)particleCount;
						
						// The strip's life value runs from the life fraction minus to plus
						// lifespan*0.03 (±0.045 for a 1.5 s lifespan), clamped to 0..1, giving a
						// gradient along the ribbon.
						float prevLifeVal = Mathf.Clamp01((lp.life/lp.lifespan) - (lp.lifespan*0.03f));
						float newLifeVal = Mathf.Clamp01((lp.life/lp.lifespan) + (lp.lifespan*0.03f));
						
						GL.Color(new Color(colorVal,noiseAmount,prevLifeVal,0));
						// The opening vertex sits a quarter width back past the first point,
						// pointing the tip.
						GL.Vertex(lp.points[0] + (lp.points[1] - lp.points[0]).normalized*(thickLineWidth*-0.25f)); //put kink in the tip
						
						for (int j=0; j<lp.points.Count-1; j++) {
							float curLifeVal = Mathf.Lerp(prevLifeVal,newLifeVal,(float)j/(float)(lp.points.Count - 1));
							
							GL.Color(new Color(colorVal,noiseAmount,curLifeVal,0));
							
							//calculate point for linear direction average, always finds averages of straight line sets of points, which are the last three and this one, the last two and this one, or just the last one and this one
							int point1 = j;
							int point2 = j+1;
							// Averaged mode widens the span to up to two points before and three
							// after, clamped to the ends; with 6 points, j=0 uses 0 and 3, and j=4
							// uses 2 and 5.
							if (ribbonNormalsMode == RibbonNormalsMode.Averaged) {
								if (j > 1) {
									point1 = j-2;
								} else if (j > 0) {
									point1 = j-1;
								}
								
								if (j < lp.points.Count-3) {
									point2 = j+3;
								} else if (j < lp.points.Count-2) {
									point2 = j+2;
								}
							}
							
							//directions
							Vector3 tan1 = lp.points[point1];
							Vector3 tan2 = lp.points[point2];
							Vector3 normal = Vector3.zero;
							if (ribbonNormalsMode != RibbonNormalsMode.FacePoint) {
								normal = Vector3.Cross(tan1,tan2);
							} else { //simple line face on a point, the line will appear to break near the face point though
								normal = Vector3.Lerp(tan1,tan2,0.5f) - pointToFace;
							}
							// Crossing the normal with the span direction gives a sideways vector
							// that sets the ribbon's width direction.
							Vector3 vec = Vector3.Cross(normal, tan2 - tan1);
							vec.Normalize();
							
							//vertices
							Vector3 vert1 = tan1 + vec * (thickLineWidth/2.0f);
							Vector3 vert2 = tan1 + vec * (thickLineWidth/-2.0f);
							Vector3 vert3 = tan2 + vec * (thickLineWidth/2.0f);
							Vector3 vert4 = tan2 + vec * (thickLineWidth/-2.0f);
							
							GL.Vertex(vert1);
							GL.Vertex(vert2);
							GL.Vertex(vert3);
							GL.Vertex(vert4);
						}
						
						//finish with a kink
						GL.Color(new Color(colorVal,noiseAmount,newLifeVal,0));
						// Closes the strip with a vertex a quarter width past the last point,
						// along the last segment.
						GL.Vertex(lp.points[lp.points.Count-1] + (lp.points[lp.points.Count-1] - lp.points[lp.points.Count-2]).normalized*(thickLineWidth*0.25f));
						
						GL.End();
					}
				}
				GL.PopMatrix();
			}
		}
	}
}
