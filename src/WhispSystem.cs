using UnityEngine;
using System.Collections.Generic;
#if MULTIPLATFORM
using CnControls;
#endif

public class WhispSystem : MonoBehaviour 
{
	//attractor case
	//thick whisps
	public bool shouldUseMousePos;
	public int whispCountMax = 10;
	public bool shouldContinUpThickDir;
	public bool shouldContinUpLineDir;
	public Material lineMat;
	public Material thickLineMat;

	public SpiritParticles2.MoveMode thickMoveMode;
	public SpiritParticles2.MoveMode lineMoveMode;

	
	public Transform attractorTarget;
	public Transform attractorDriver;
	public Vector3 attractorVelocity;
	
	public Vector3 driverPosOffset = Vector3.zero;
	
	public float attractorVelPower = 0.5f;
	public float attractorVelMaxMagnitude = 5.0f;
	public float attractorMinDist = 0.1f;
	public float attractorMaxDist = 10.0f;
	public float attractorDampening = 0.99f;
	
	public Vector3 vortexAngularVel = Vector3.zero;
	public float vortexScale = 1;
	public float vortexVelPower = 1;
	
	public float thickLineWidth = 0.1f;
	public float thickNoiseAmount = 0.07f;
	public float lineNoiseAmount = 0.07f;
	public float thickNoiseScale = 0.5f;
	public float lineNoiseScale = 0.5f;
	public float thickMoveSpeed = 0.1225f;
	public float lineMoveSpeed = 0.175f;
	public float randOffsetAmount = 0.1f;
	
	private List<SpiritParticles2> lineParticleSystems;
	private SpiritParticles2 thickParticleSystem;
	private LivingParticle[] thickParticles;
	
	void Start () 
	{
		lineParticleSystems = new List<SpiritParticles2>();

		Camera cam = Camera.main;
		
		float objectScale = transform.localScale.x;

		thickParticleSystem = cam.gameObject.AddComponent<SpiritParticles2>();
		thickParticleSystem.lineMode = SpiritParticles2.LineMode.Ribbon;
		thickParticleSystem.shouldUseMousePos = shouldUseMousePos;
		thickParticleSystem.shouldContinuouslyUpdateParticleDir = shouldContinUpThickDir;
		
		thickParticleSystem.moveMode = thickMoveMode;
		thickParticleSystem.particleCount = whispCountMax;
		thickParticleSystem.segmentCount = 10; 		//wider if higher
		thickParticleSystem.emitRate = 0.15f; 		//tighter curl if higher
		thickParticleSystem.thickLineMat = thickLineMat;
		thickParticleSystem.thickLineWidth = thickLineWidth * objectScale;
		thickParticleSystem.noiseAmount = thickNoiseAmount * objectScale;
		thickParticleSystem.noiseScale = thickNoiseScale;
		thickParticleSystem.moveSpeed = thickMoveSpeed * objectScale;
		thickParticleSystem.lifespan = 1.5f;
		thickParticleSystem.randOffsetAmount = randOffsetAmount * objectScale;
		
		//line whisps
		SpiritParticles2 lineParts;
		
		for(int i=0; i<whispCountMax;i++)
		{
			lineParts = cam.gameObject.AddComponent<SpiritParticles2>();
			lineParts.lineMode = SpiritParticles2.LineMode.GLLine;
			lineParts.shouldUseMousePos = false;
			lineParts.shouldContinuouslyUpdateParticleDir = shouldContinUpLineDir;
			
			lineParts.moveMode = lineMoveMode;
			lineParts.particleCount = 40; 	//long and thin if higher
			lineParts.segmentCount = 1; 	//only 1 segment means will use GL LINE
			lineParts.emitRate = 0.001f; 	//tighter curl if higher
			lineParts.lineMaterial = lineMat;
			lineParts.noiseAmount = lineNoiseAmount * objectScale;
			lineParts.noiseScale = lineNoiseScale;
			lineParts.moveSpeed = lineMoveSpeed * objectScale;
			lineParts.lifespan = 0.7f;
			lineParts.randOffsetAmount = randOffsetAmount * objectScale;
			
			lineParticleSystems.Add(lineParts);
		}
		
		attractorVelocity = Vector3.zero;
	}

	void Update()
	{
		if(thickParticles==null)
		{
			thickParticles=thickParticleSystem.livingParticles;
		}
		if(attractorTarget!=null && attractorDriver!=null)
		{
			Vector3 lineToTarg = attractorTarget.position-attractorDriver.position;
			
			float velAffect = attractorVelPower;
			
			//speeding btwn
			float inPowValue = Mathf.InverseLerp(1,10,lineToTarg.magnitude);
			
			float powValue = 1 - ((1-inPowValue)*inPowValue*4);
			
			attractorVelocity += (lineToTarg.normalized * velAffect * powValue);
			
			float vortexFalloff = 1/(1+ lineToTarg.sqrMagnitude/vortexScale);
			Vector3 vortexVel = Vector3.Cross(vortexAngularVel, lineToTarg).normalized * vortexVelPower;
			attractorVelocity += (vortexVel - attractorVelocity) * vortexFalloff;
			
			attractorVelocity *= attractorDampening;
			attractorVelocity = Vector3.ClampMagnitude(attractorVelocity,attractorVelMaxMagnitude);
			
			attractorDriver.position += attractorVelocity * Time.deltaTime;
		}
		for(int i=0;i<thickParticles.Length; i++)
		{
			if(attractorDriver!=null)
			{
				thickParticleSystem.driverPos= attractorDriver.position+driverPosOffset;
			}
			if(thickParticles[i].points.Count>0)
			{
				lineParticleSystems[i].driverPos= thickParticles[i].points[thickParticles[i].points.Count-1];
			}
		}
	}
}
