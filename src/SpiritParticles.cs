/*
 * Draws many short coloured line segments with GL from OnPostRender, which Unity calls only on a
 * camera's scripts. Each frame, every particle steps once through a sine-cosine map set by a to f.
 * Each segment ends at the new point and points back along the step with length lineSegLength,
 * then is scaled and offset. Target positions are used only to seed the points in Start.
 */
using UnityEngine;
using Holoville.HOTween;

public class SpiritParticles : MonoBehaviour {

	// Create a bunch of particles in 3-D space
	// Update their color as well

	public bool shouldUseMousePos;
	public Transform[] targets;
	
	public int particlesPerTarget = 1000;
	private Vector3[ , ] currentPos;
	private Vector3[ , ] prevPos;
	
	public float alpha = 0.4f;
	
	private Material lineMaterial;
	public Shader shader;
	
	public float scale = 50;

	public float lineSegLength = 0.3f;
	
	public float a = 1.4191403f;
	public float b = -2.2841523f;
	public float c = 2.4275403f;
	public float d = -2.177196f;
	public float e  = 0f;
	public float f = 0f;
	
	public Vector3 offset;
	
	void Start () {
		
		currentPos = new Vector3[particlesPerTarget,targets.Length];
		prevPos = new Vector3[particlesPerTarget,targets.Length];
		
		for(int k = 0; k < targets.Length; k++ )
		{	
			for(int i = 0; i < particlesPerTarget; i++ )
			{	
				currentPos[i,k] = (Random.insideUnitSphere * 0.1f) + targets[k].position;
				prevPos[i,k] = currentPos[i,k];
			}
		}
		lineMaterial = new Material(shader);
		lineMaterial.hideFlags = HideFlags.DontSave;
		lineMaterial.shader.hideFlags = HideFlags.DontSave;
	}
	
	void OnPostRender() {
		GL.PushMatrix ();
		
		lineMaterial.SetPass(0);
		GL.Begin (GL.LINES);
	
		for(int k = 0; k < targets.Length; k++ )
		{
		    for (int i = 0 ; i < particlesPerTarget; i++ )
		    {
				Vector3 curPos = currentPos[i,k];
				Vector3 prevPos2 = prevPos[i,k];
				
				// Each particle's map is shifted by 0.000001 per index, so particle 1000 gets a
				// phase offset of 0.001.
				int kRunCount = (k*particlesPerTarget)+i;
	
				// Set the color
				GL.Color(new Color(Mathf.Sin(curPos.x)*.5f+0.5f,Mathf.Sin(Mathf.Cos(curPos.y))*.5f+0.5f,Mathf.Sin(Mathf.Cos(curPos.z))*.5f+0.5f, alpha));
				
				// Calculate the new position
				curPos.x = Mathf.Sin(a*prevPos2.y+0.000001f*kRunCount)-Mathf.Cos(b*prevPos2.x+0.000001f*kRunCount);
				curPos.y = Mathf.Sin(c*prevPos2.x+0.000001f*kRunCount)-Mathf.Cos(d*prevPos2.y+0.000001f*kRunCount);
				// With e and f both 0, z is sin(tiny) - cos(tiny), about -1 for every particle, so
				// with scale 50 all segments lie near z = -50 plus offset.z.
				curPos.z = Mathf.Sin(e*prevPos2.z+0.000001f*kRunCount)-Mathf.Cos(f*prevPos2.z+0.000001f*kRunCount);

				Vector3 newPos = (curPos-prevPos2).normalized*lineSegLength;
				
				GL.Vertex3(
							((curPos.x-newPos.x)*scale)+offset.x,
							((curPos.y-newPos.y)*scale)+offset.y,
							((curPos.z-newPos.z)*scale)+offset.z);
				
				GL.Vertex3(
							(curPos.x*scale)+offset.x,
							(curPos.y*scale)+offset.y,
							(curPos.z*scale)+offset.z);
				
				// Set the current position to the last position
				prevPos2 = curPos;
				
				currentPos[i,k] = curPos;
				
				prevPos[i,k] = prevPos2;
		    }
		}
		
		GL.End();
		GL.PopMatrix ();
	}
}
