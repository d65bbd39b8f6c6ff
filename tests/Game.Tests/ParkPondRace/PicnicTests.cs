using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.ParkPondRace.ParkActors;

namespace Game.Tests.ParkPondRace
{
	public class PicnicTests : ParkScene
	{
		PicnicAnimationControl Picnic()
		{
			MainCamera(new Vector3(0, 0, -5));
			GameObject go = Off("Picnic");
			PicnicAnimationControl p = go.AddComponent<PicnicAnimationControl>();
			p.jalmeraAnim = Add<Animator>("Jalmera");
			p.jalmeraTransform = p.jalmeraAnim.transform;
			p.pugAnim = Add<Animator>("Manju");
			p.forkAnim = Add<Animator>("Fork");
			p.mugAnim = Add<Animator>("Mug");
			p.pancakeAnim = Add<Animator>("Pancake");
			Add<SkinnedMeshRenderer>("PancakeMesh", p.pancakeAnim.transform);
			p.jalmeraLaughSound = Sound("Laugh", "l0", "l1", "l2");
			p.manjuEat = Sound("ManjuEat");
			p.manjuWhine = Sound("ManjuWhine");
			// Sixteen talk clips, t0 to t15, which covers the clip t9 checked later.
			p.jalmeraTalk = Sound("Talk", Enumerable.Range(0, 16).Select(i => "t" + i).ToArray());
			go.SetActive(true);
			Loop.Run(1);
			return p;
		}

		[Fact]
		public void JalmeraPointsAtAVisibleBubbleThenLowersTheArm()
		{
			PicnicAnimationControl p = Picnic();
			GameObject bubble = new GameObject("Bubble") { tag = "Bubble" };
			bubble.AddComponent<MeshRenderer>();
			bubble.transform.position = new Vector3(1, 1, 1);
			// Pointing is shortened to one second. After one second the arm layer is fully on and
			// the pointing floats match the expected values for the bubble at (1,1,1). After 2.6 s
			// more the layer is back near 0.
			p.timeToPointAtBubble = 1f;
			p.PointYesOrNo(bubble.transform);
			Loop.RunSeconds(1f);
			Assert.Equal(1f, p.jalmeraAnim.GetLayerWeight(1), 1);
			Assert.Equal(1.36f - 54.7356f / 115f, p.jalmeraAnim.GetFloat("DownUp"), 3);
			Assert.Equal(1f - 39.7356f / 75f, p.jalmeraAnim.GetFloat("LeftRight"), 3);
			Loop.RunSeconds(2.6f);
			Assert.Equal(0f, p.jalmeraAnim.GetLayerWeight(1), 2);

			ManjuBubbleHitBark pug = p.pugAnim.gameObject.AddComponent<ManjuBubbleHitBark>();
			pug.picnicAnim = p;
			// A bubble entering the pug's trigger sets Bark and destroys the bubble.
			pug.SendMessage("OnTriggerEnter", bubble.AddComponent<SphereCollider>());
			Loop.Run(1);
			Assert.True(p.pugAnim.GetBool("Bark") && bubble == null);
		}

		[Fact]
		public void PancakeCycleGrabsFeedsManjuAndEndsIdle()
		{
			PicnicAnimationControl p = Picnic();
			// The feeding wait is one second, so the whole grab-and-feed cycle fits in about five
			// seconds.
			p.manjuEatPancakeTimeMin = 1f;
			p.PickupPancake();
			Assert.True(p.jalmeraAnim.GetBool("Grab") && p.forkAnim.GetBool("Grab") && p.pancakeAnim.GetBool("PickUp"));
			Loop.RunSeconds(3.2f);
			// After 3.2 s the pug grabs and eats with the eat sound's volume factor raised. About
			// 2 s later it is idle and the pancake mesh is hidden.
			Assert.True(p.pugAnim.GetBool("Grab") && p.pancakeAnim.GetBool("Eat") && p.manjuEat.externalVolumeFactor > 0f);
			Loop.RunSeconds(2.1f);
			Assert.True(p.pugAnim.GetBool("Idle") && !p.pancakeAnim.GetComponentInChildren<SkinnedMeshRenderer>().enabled);
		}

		[Fact]
		public void IntroAndBubbleTalkPlayTheirClipsManjuLooksAndClapsAndLaughsPlay()
		{
			PicnicAnimationControl p = Picnic();
			// Talk cue 0 loads t0. BubblesStarted loads t9 and raises the pug's layer 1 weight
			// above 0.9.
			p.JalmeraTalk(0);
			Loop.RunSeconds(1.1f);
			Assert.Equal("t0", p.jalmeraTalk.source.clip.name);
			Loop.RunSeconds(1.5f);
			p.BubblesStarted();
			Loop.RunSeconds(0.2f);
			Assert.Equal("t9", p.jalmeraTalk.source.clip.name);
			Loop.RunSeconds(1f);
			Assert.True(p.pugAnim.GetLayerWeight(1) > 0.9f);
			// Laugh cue 2 loads clip l2.
			p.JalmeraLaugh(2);
			Loop.Run(2);
			Assert.Equal("l2", p.jalmeraLaughSound.source.clip.name);
			JalmeraClapSound hands = Add<JalmeraClapSound>("Hand");
			hands.otherHand = Add<SphereCollider>("OtherHand");
			hands.jalmeraClapSound = Sound("Clap");
			// A trigger from the other hand starts the clap sound.
			hands.SendMessage("OnTriggerEnter", hands.otherHand);
			Loop.Run(2);
			Assert.True(hands.jalmeraClapSound.source.isPlaying);
		}
	}
}
