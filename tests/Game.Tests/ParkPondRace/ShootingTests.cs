/*
 * Checks the shooting range gun cycle. StartShooting(0) parents the gun to the first-person camera
 * and eases it into an aiming pose. A mouse click then hits the target on the HomeFocus layer.
 * Calling StartShooting with the same id again drops the gun, and clicks stop hitting.
 */
using UnityEngine;
using Xunit;
using static Game.Tests.ParkPondRace.ParkActors;

namespace Game.Tests.ParkPondRace
{
	public class ShootingTests : ParkScene
	{
		[Fact]
		public void GunIsRaisedThenAimedAClickDropsTheTargetInViewAndTheSameIdDropsTheGun()
		{
			TDCFPS fps = Rig(Vector3.zero);
			ShootingRange range = Add<ShootingRange>("Range");
			Transform gun = Add<Transform>("Gun");
			range.guns = new[] { gun };
			// The decoy stands nearer on the same line but not on the HomeFocus layer, and the
			// click still hits the target behind it.
			GameObject t = new GameObject("Target") { layer = LayerMask.NameToLayer("HomeFocus") };
			t.transform.position = new Vector3(0, 0.6f, 10);
			t.AddComponent<BoxCollider>();
			ShootingTarget target = t.AddComponent<ShootingTarget>();
			target.targetItem = Add<Transform>("Duck", t.transform);
			GameObject decoy = new GameObject("Decoy");
			decoy.transform.position = new Vector3(0, 0.6f, 5);
			decoy.AddComponent<BoxCollider>();
			Loop.Run(1);
			range.StartShooting(0);
			Assert.Same(fps.fpCam.transform, gun.parent);
			Loop.RunSeconds(0.42f);
			Assert.True(Vector3.Distance(new Vector3(0, -0.165f, 0.577f), gun.localPosition) < 0.01f);
			Loop.RunSeconds(0.72f);
			Assert.True(Vector3.Distance(new Vector3(0, -0.12f, 0.43f), gun.localPosition) < 0.001f);
			Input.SetMouseButton(0, true);
			Loop.Run(1);
			Input.SetMouseButton(0, false);
			Assert.True(target.isHit);
			Loop.RunSeconds(1f);
			// A hit drops the duck to local height 0 within a second; five seconds later it is
			// upright again at 0.59.
			Assert.Equal(0f, target.targetItem.localPosition.y, 2);
			Loop.RunSeconds(5f);
			Assert.False(target.isHit);
			Assert.Equal(0.59f, target.targetItem.localPosition.y, 2);
			range.StartShooting(0);
			// gunID -1 means no gun is held.
			Assert.True(gun.parent == null && range.gunID == -1);
			Loop.RunSeconds(0.75f);
			Assert.True(Vector3.Distance(new Vector3(18.78258f, 1.051807f, 1.492061f), gun.position) < 0.001f);
			Input.SetMouseButton(0, true);
			Loop.Run(1);
			Input.SetMouseButton(0, false);
			Assert.False(target.isHit);
			range.StartShooting(0);
			Loop.Run(2);
			range.StartShooting(0);
			Loop.RunSeconds(0.5f);
			Assert.False(Logged("Exception"));
		}
	}
}
