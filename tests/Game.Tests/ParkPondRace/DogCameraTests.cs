/*
 * Builds the dog camera rig on an inactive object, so its bloom, colour effect, dog LUT, head
 * animator, two-point trick path and treat cutscenes are set before activation. The tests then
 * check over time the treat balance and the halo and dog-vision effects.
 */
using UnityEngine;
using Xunit;
using static Game.Tests.ParkPondRace.ParkActors;

namespace Game.Tests.ParkPondRace
{
	public class DogCameraTests : ParkScene
	{
		JalmeraAndDogCamera Rig(out AC.Player player, out Animator head)
		{
			Add<AC.PlayerInput>("GameEngine").tag = "GameEngine";
			player = Add<AC.Player>("Player");
			player.tag = "Player";
			GameObject cam = new GameObject("FPCam") { tag = "FirstPersonCamera" };
			cam.AddComponent<AC.FirstPersonCamera>();
			GameObject go = Off("DogCamera");
			JalmeraAndDogCamera rig = go.AddComponent<JalmeraAndDogCamera>();
			rig.fastBloom = go.AddComponent<FastBloom>();
			rig.fastBloom.intensity = 0.5f;
			rig.amplifyColor = go.AddComponent<AmplifyColorEffect>();
			rig.dogLut = new Texture2D(4, 4);
			rig.headTurnAnimator = head = Add<Animator>("Dog");
			rig.cameraTrick1Path = Add<BezierPath>("Trick1Path");
			for (int i = 0; i < 2; i++)
			{
				Transform p = new GameObject("P" + i).transform;
				p.position = new Vector3(4 * i, 0, 0);
				rig.cameraTrick1Path.points.Add(p);
			}
			rig.cutsceneTreatFallOff = Cut("FallOff");
			rig.cutsceneTreatWarning = Cut("Warning");
			go.SetActive(true);
			return rig;
		}

		[Fact]
		public void BalancingTheTreatWarnsPastAQuarterAndDropsItAtTheEdge()
		{
			AC.Player player;
			Animator head;
			JalmeraAndDogCamera rig = Rig(out player, out head);
			// Zero lean speeds leave mouse input as the only push on the treat: the warning comes
			// by 0.3 s, and the fall with its cutscene by 0.55 s.
			rig.minLeanOnSpeed = rig.maxLeanOnSpeed = 0f;
			rig.WatchTrick2Camera();
			Input.SetAxis("Mouse X", 1f);
			Loop.RunSeconds(0.3f);
			Assert.True(Logged("ran Warning") && !Logged("ran FallOff"));
			Loop.RunSeconds(0.25f);
			Assert.True(Logged("Treat Fell off") && Logged("ran FallOff"));
		}

		[Fact]
		public void HaloPulsesTheBloomAndDogVisionBlendsTheLut()
		{
			AC.Player player;
			Animator head;
			JalmeraAndDogCamera rig = Rig(out player, out head);
			// One DogHalo call lifts bloom from 0.5 to about 1.9 in 0.5 s, and a second call
			// brings it back to 0.5.
			rig.DogHalo();
			Loop.RunSeconds(0.5f);
			Assert.Equal(1.9f, rig.fastBloom.intensity, 1);
			rig.DogHalo();
			Loop.RunSeconds(0.55f);
			Assert.Equal(0.5f, rig.fastBloom.intensity, 2);
			// Dog vision blends the LUT to 0.75 in about a second, and turning it off returns the
			// blend to 0.
			rig.TurnDogVisionOn();
			Loop.RunSeconds(1.05f);
			Assert.Equal(0.75f, rig.amplifyColor.BlendAmount, 3);
			rig.TurnDogVisionOff();
			Loop.RunSeconds(1.05f);
			Assert.Equal(0f, rig.amplifyColor.BlendAmount, 3);
		}
	}
}
