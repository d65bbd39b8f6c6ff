/*
 * Lets the player carry one of several guns and knock down range targets. StartShooting toggles a
 * gun. A new index parents that gun to the first-person camera and tweens it in two stages: a
 * raise, then the aim pose in AimGun when the raise completes. Passing the same index again hands
 * the gun to DropGun. Once enabled, Update casts a ray from the screen centre on each InteractionA
 * press and hits any ShootingTarget it meets that isn't already down. gunID holds the carried gun,
 * with -1 meaning none.
 */
using UnityEngine;
using Holoville.HOTween;

public class ShootingRange : MonoBehaviour
{
	public bool isEnabled;

	public Transform[] guns;

	public int gunID = -1;

	public Vector3 closeLocalAim;
	

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isEnabled)
		{
			if (OuyaIntegration.GetButtonDown("InteractionA"))
			{			
				Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));

				RaycastHit hit;
				// Only colliders on the HomeFocus layer within 40 units are tested, so objects on
				// other layers neither block nor receive the shot.
				if (Physics.Raycast (ray, out hit, 40f, 1 << LayerMask.NameToLayer ("HomeFocus")))
				{
					ShootingTarget target = hit.collider.GetComponent<ShootingTarget>();
					if (!target.isHit)
					{
						target.Hit();
					}
				}
			}
		}
	}

	public void StartShooting (int _gunID)
	{
		if (guns.Length <= 0)
			return;

		// Passing the carried index again drops the gun instead, so one call both picks up and
		// puts down.
		if (_gunID != gunID)
		{
			if (gunID >= 0)
				DropGun ();
			gunID = _gunID;
		}
		else
		{
			DropGun ();
			return;
		}

		guns[gunID].parent = AC.KickStarter.sysazaFPS.fpCam.transform;

		Vector3 guntargetLocalPos = new Vector3 (0f, -0.165f, 0.577f);
		Quaternion guntargetLocalRot = Quaternion.Euler (355.5f, 256.84f, 202.96f);

		TweenParms tweenParms = new TweenParms ().NewProp ("localPosition", guntargetLocalPos).Ease (EaseType.EaseOutSine);
		// Both tweens run for 0.4s together, and only the rotation tween chains AimGun, so the aim
		// stage starts as the raise ends.
		TweenParms tweenParms2 = new TweenParms ().NewProp ("localRotation", guntargetLocalRot).Ease (EaseType.EaseOutSine).OnComplete (AimGun);

		HOTween.To (guns [gunID], 0.4f, tweenParms);
		HOTween.To (guns [gunID], 0.4f, tweenParms2);

		isEnabled = true;

	}

	void AimGun()
	{
		if (gunID < 0)
			return;

		Vector3 guntargetLocalPos = new Vector3 (0f, -0.12f, 0.43f);
		Quaternion guntargetLocalRot = Quaternion.Euler (0f, 270f, 180f);
		
		TweenParms tweenParms = new TweenParms ().NewProp ("localPosition", guntargetLocalPos).Ease (EaseType.EaseInOutSine);
		TweenParms tweenParms2 = new TweenParms ().NewProp ("localRotation", guntargetLocalRot).Ease (EaseType.EaseInOutSine);
		
		HOTween.To (guns [gunID], 0.7f, tweenParms);
		HOTween.To (guns [gunID], 0.7f, tweenParms2);
	}
	
	void DropGun()
	{
		guns[gunID].parent = null;
		
		Vector3 gunTargetPos = new Vector3(18.78258f, 1.051807f, 1.492061f);
		
		TweenParms tweenParms = new TweenParms().NewProp("position", gunTargetPos).Ease(EaseType.EaseOutBounce);
		
		HOTween.To(guns[gunID], 0.7f, tweenParms);
		
		Quaternion gunTargetRot = Quaternion.Euler(326.27f, 3.46f, 170.76f);
		
		TweenParms tweenParms2 = new TweenParms().NewProp("rotation", gunTargetRot).Ease(EaseType.EaseOutSine);
		
		HOTween.To(guns[gunID], 0.35f, tweenParms2);
		
		Quaternion gunTargetRot2 = Quaternion.Euler(270f, 180f, 0);
		
		// The 0.35s delay starts this rotation just as the first one ends, so both rotation stages
		// finish along with the 0.7s bounce.
		TweenParms tweenParms3 = new TweenParms().NewProp("rotation", gunTargetRot2).Ease(EaseType.EaseInOutSine).Delay(0.35f);
		
		HOTween.To(guns[gunID], 0.35f, tweenParms3);
		
		// This is cleared only after the tweens have read guns[gunID], so the next StartShooting
		// with any index picks a gun up.
		gunID = -1;
		isEnabled = false;
	}

}
