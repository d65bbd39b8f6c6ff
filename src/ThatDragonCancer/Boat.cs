/*
 * Moves a rigidbody boat through the water: while launched, each physics step turns it toward the
 * camera's heading, pushes it forward with a smoothed drive, pulls it toward the current marker of
 * a looping path and keeps the player at its mount point. Dock and Launch switch rigidbody physics
 * and buoyancy off and on, and Orbit hands the camera to an orbit around a target. SetCamera has
 * to run before Orbit or DisableOrbit can act on the camera, and FindRenderers before ShowBoat or
 * HideBoat. Wall collisions feed a sideways push into the drive.
 */
using UnityEngine;
using AC;
using InControl;
using IxdaRen.DynamicWaterSystem;

namespace ThatDragonCancer
{
	public class Boat : MonoBehaviour
	{
		public bool isDocked;
		public bool isLaunched;
		public bool isOrbiting = false;

		private BuoyancyForce buoy;
		private CameraLook boatCamera;

		private Transform myTransform;
		private Rigidbody myRB;

		public Transform cameraTransform;
		public Animator jalmera;
		public float boatPathDriftPower = 2f;
		public float drivingSmooth = 0.05f;
		public float boatMovePower = 0.12f;
		public float boatLookPower = 0.01f;
		public float boatCameraCompensatePower = 0.003f;
		public float cameraBuoyPower = 0.6f;
		public float cameraBuoyLooseness = 28f;
		public Marker[] boatPathMarkers;
		public int boatPathID;
		private Vector3 pathDelta;
		public Transform playerTransform;
		private float currentDrivingAmount = 0f;
		private float targetDrivingAmount = 0f;
		public Renderer[] meshRends;
		public Transform cameraMount,orbitTarget;
		public float boatTravelDistance;
		/// <summary>
		/// Horizontal unit vector pointing away from the last wall touched, or zero; FixedUpdate
		/// adds it to the forward drive.
		/// </summary>
		public Vector3 repelForce = Vector3.zero;

		void Awake()
		{
			myTransform = transform;
			myRB = GetComponent<Rigidbody>();
			buoy = GetComponent <BuoyancyForce>();
			if(cameraMount == null)
			{
				// Falls back to a child named CameraMount when none is assigned; Launch and
				// FixedUpdate read its rotation and position.
				cameraMount = myTransform.FindChild("CameraMount");
			}
		}

		public void FindRenderers()
		{
			meshRends = myTransform.parent.GetComponentsInChildren<Renderer>();
		}

		public void SetCamera(CameraLook _boatCamera)
		{
			boatCamera = _boatCamera;
			cameraTransform = boatCamera.transform;
		}

		public void SetCameraTransform(Transform t)
		{
			cameraTransform = t;
		}

		public void ShrinkPlayer()
		{
			if(KickStarter.player != null)
			{
				KickStarter.player.GetComponent <ShrinkPlayer>().enabled = true;
				KickStarter.player.GetComponent <ShrinkPlayer>().Shrink();
			}
		}

		/// <summary>
		/// Dock this boat on whatever it's currently floating on
		/// </summary>
		public void Dock()
		{
			if(!isDocked)
			{
				if(!myRB.isKinematic)
				{
					Debug.Log("Disabled physics in Dock()");
					myRB.isKinematic = true;
					buoy.enabled = false;
				}
				DisableOrbit ();
				isLaunched = false;
				isDocked = true;
			}
		}

		public void DisableOrbit()
		{

			if (isOrbiting) {
				boatCamera.DisableOrbit();
				isOrbiting = false;
			}
				

		}

		/// <summary>
		/// Orbit the player with the boat. Freeze it from controls
		/// </summary>
		public void Orbit()
		{
			if (!isOrbiting) {
				isDocked = false;
				isLaunched = false;				
				isOrbiting = true;
				boatCamera.ParentCamera (myTransform.parent,true,false,true);
				boatCamera.EnableOrbit (orbitTarget);
			}
			

		}

		/// <summary>
		/// Enable physics and float
		/// </summary>
		public void Launch()
		{
			if(!isLaunched)
			{
				DisableOrbit();
				if(myRB.isKinematic)
				{
					myRB.isKinematic = false;
					buoy.enabled = true;
				}
				playerTransform = GameObject.FindWithTag("Player").transform;
				KickStarter.sysazaFPS.SetCameraRotationX(cameraMount.rotation);
				KickStarter.sysazaFPS.SetCameraRotationY(cameraMount.rotation);
				isDocked = false;
				isLaunched = true;
			}
		}

		public void ShowBoat()
		{
			foreach(Renderer r in meshRends)
			{
				r.enabled = true;
			}
		}

		public void HideBoat()
		{
			foreach(Renderer r in meshRends)
			{
				r.enabled = false;
			}
		}

		public void OnCollisionEnter(Collision collision)
		{			
			foreach (ContactPoint contact in collision.contacts) {
				if(contact.otherCollider.CompareTag("Wall"))
				{
					// Only the first contact with a Wall-tagged collider counts; the push points
					// from the wall object's origin to the boat, flattened and normalized, so
					// (3,1,4) becomes (0.6,0,0.8).
					repelForce = transform.position - contact.otherCollider.transform.position;
					repelForce.y = 0;
					repelForce.Normalize();
					break;
				}
			}
		}

		public void OnCollisionExit(Collision collision)
		{			
			repelForce = Vector3.zero;
		}

		public void OnDrawGizmos()
		{
			Gizmos.color = Color.cyan;
			Gizmos.DrawLine(transform.position,transform.position+repelForce*10);
		}

		void FixedUpdate()
		{
			// Update the boat if we're launched (ie not docked)
			if(isLaunched)
			{

				// Update the camera motion
				if (cameraTransform == null) {
					cameraTransform = Camera.main.transform;
				}

				targetDrivingAmount =0;

				// Look around
				{

					float playerAngle = Mathf.Atan2( myTransform.forward.x, myTransform.forward.z ) * Mathf.Rad2Deg;
					float cameraAngle = Mathf.Atan2( cameraTransform.forward.x, cameraTransform.forward.z ) * Mathf.Rad2Deg;

					float angleDiff = Mathf.DeltaAngle( playerAngle, cameraAngle );
					float angleSign;
					
					
					// Clamping turns the yaw difference into ±1 beyond the 5° dead zone, so 30°
					// and 90° give the same torque of boatLookPower and turning speed does not
					// grow with the angle.
					angleSign = Mathf.Clamp(angleDiff,-1f,1f);
					if( Mathf.Abs(angleDiff) > 5f)
					{
						Vector3 dir = new Vector3(0f,angleSign,0f) * boatLookPower;
						myRB.AddTorque(dir,ForceMode.Force);
					}
				}

				if(playerTransform != null)
				{
					playerTransform.position = cameraMount.position;
				}

				targetDrivingAmount = 0.7f;
				
				// The drive closes drivingSmooth of the remaining gap to 0.7 each step; from zero
				// the first step gives 0.035, making the forward force 0.035 × 0.12 × 10 = 0.042
				// with the defaults, and ResetInput restarts that ramp.
				currentDrivingAmount = Mathf.Lerp( currentDrivingAmount, targetDrivingAmount, drivingSmooth );

				Vector3 dir2 = ( myTransform.forward + repelForce ) * currentDrivingAmount * boatMovePower*10f;
				dir2.y = 0;
				// If speed is large enough, apply this
				if( dir2.magnitude > Mathf.Epsilon )
				{
					myRB.AddForce(dir2);
				}

				// Wraps back to the first marker once the last has been passed; at least one
				// marker is needed.
				if(boatPathID > (boatPathMarkers.Length-1))
				{
					boatPathID = 0;
				}

				pathDelta = boatPathMarkers[boatPathID].transform.position - myTransform.position;
				pathDelta.y = 0;

				if(pathDelta.magnitude < 0.1f)
				{
					boatPathID++;
				}
				// The pull toward the marker has a constant size of boatMovePower ×
				// boatPathDriftPower, 0.24 with the defaults, whatever the distance.
				myRB.AddForce(pathDelta.normalized*boatMovePower*boatPathDriftPower);

				// Inside FixedUpdate Time.deltaTime is the fixed step, so each tick adds speed ×
				// step; scene scripts compare this total against a threshold.
				boatTravelDistance += Mathf.Abs(myRB.velocity.magnitude*Time.deltaTime);
			}
		}

		void Update()
		{
			if(isLaunched)
			{
				return;
			}
		}

		public void ResetInput()
		{
			currentDrivingAmount = 0.0f;
			targetDrivingAmount = 0.0f;
		}
	}
}
