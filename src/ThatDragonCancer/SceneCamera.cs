/*
 * Moves the camera between hotspots. Start finds a child CameraLook and jumps to startingHotspot.
 * Hit parents the camera to the cameraSpot paired with the sender's Hotspot and zeroes its local
 * pose. The static currentHotspot holds the occupied hotspot, which stays hidden until the camera
 * leaves it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ThatDragonCancer
{
	[Serializable]
	public class CameraHotspot
	{
		[SerializeField] public Hotspot hotspot;
		[SerializeField] public Transform cameraSpot;

		/// <summary>
		/// Returns a predicate, for calls such as List.Find, that matches entries whose hotspot
		/// equals the given one.
		/// </summary>
		public static Predicate<CameraHotspot> ByHotspot(Hotspot hotspot)
		{
			return
				delegate(CameraHotspot camHotspot)
				{
					return camHotspot.hotspot == hotspot;
				};
		}
	}

	public class SceneCamera : MonoBehaviour
	{
	    private Transform myTransform;
		private CameraLook cameraLook;
		[SerializeField] public List<CameraHotspot> cameraHotspots;
		public Hotspot startingHotspot;
	
		public static Hotspot currentHotspot;
	    
	    void Start()
	    {
	        myTransform = transform;
			if(cameraLook == null)
			{
				cameraLook = myTransform.GetComponentInChildren<CameraLook>();
			}
	    
	        Hit(startingHotspot.gameObject);
	    }
	    
	    public void Hit(GameObject sender)
	    {  
			Hotspot hotspotHit = sender.GetComponent<Hotspot>();
			// Every match is applied, not just the first, so with duplicate entries the last one
			// wins.
			for(int i = 0; i < cameraHotspots.Count; i++)
			{
				if(cameraHotspots[i].hotspot == hotspotHit)
				{
					myTransform.parent = cameraHotspots[i].cameraSpot;
					myTransform.localPosition = Vector3.zero;
					myTransform.localRotation = Quaternion.identity;
					if(currentHotspot != null)
					{
						currentHotspot.Show();
					}
					hotspotHit.Hide();
					currentHotspot = hotspotHit;
					if(currentHotspot.shouldChangeFieldOfView)
					{
						cameraLook.ResetLook(currentHotspot.cameraFieldOfView);
					}
					else
					{
						cameraLook.ResetLook();
					}
				}
			}
	    }
	}
}
