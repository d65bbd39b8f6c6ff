/*
 * Tests ThrowBall, which aims and throws a ball from Jalmera's hand. Ball builds the player, the
 * animator with the ball as a kinematic trigger child, two throw cutscenes and the aim limits, and
 * returns the component. Each test then drives the animator states itself, because the ball is let
 * go only during a transition into ThrowBlendTree.
 */
using UnityEngine;
using Xunit;
using static Game.Tests.ParkPondRace.ParkActors;

namespace Game.Tests.ParkPondRace
{
	public class ThrowTests : ParkScene
	{
		ThrowBall Ball(out Animator jalmera)
		{
			Add<AC.PlayerInput>("GameEngine");
			Add<AC.Player>("Player").tag = "Player";
			jalmera = Add<Animator>("Jalmera");
			jalmera.Play("Base.Idle");
			Rigidbody rb = Add<Rigidbody>("Ball", jalmera.transform);
			rb.isKinematic = true;
			rb.useGravity = false;
			rb.gameObject.AddComponent<SphereCollider>().isTrigger = true;
			ThrowBall ball = rb.gameObject.AddComponent<ThrowBall>();
			ball.jalmeraAnimator = jalmera;
			ball.cutsceneThrowFar = Cut("ThrowFar");
			ball.cutsceneThrowNear = Cut("ThrowNear");
			// Aim is clamped to -1..1 on both axes, so full Mouse X input reads back as exactly 1.
			ball.minX = ball.minY = -1; ball.maxX = ball.maxY = 1;
			ball.throwFarVector = new Vector3(1, 1, 0);
			ball.throwNearVector = new Vector3(1, 0, 0);
			ball.throwExitVector = new Vector3(0, 1, 0);
			ball.throwFarForce = 600f;
			Loop.Run(1);
			return ball;
		}

		[Fact]
		public void AimedClickThrowsFarWhenTheTransitionPassesReleaseTime()
		{
			Animator jalmera;
			ThrowBall ball = Ball(out jalmera);
			ball.TurnOn();
			jalmera.Play("Base.ThrowSetBlendTree");
			Input.SetAxis("Mouse X", 1f);
			Loop.RunSeconds(0.1f);
			Assert.Equal(1f, jalmera.GetFloat("ThrowLeftRight"));
			Input.SetAxis("Mouse X", 0f);
			Input.SetMouseButton(0, true);
			Loop.Run(1);
			Input.SetMouseButton(0, false);
			Assert.True(jalmera.GetBool("ThrowLong"));
			// The ball stays in the hand 0.1 seconds into this 0.5-second cross-fade and is free
			// by 0.25 seconds; that is the release time the test name means.
			jalmera.CrossFade("Base.ThrowBlendTree", 0.5f);
			Loop.RunSeconds(0.1f);
			Assert.NotNull(ball.transform.parent);
			Loop.RunSeconds(0.15f);
			Assert.Null(ball.transform.parent);
			Rigidbody rb = ball.GetComponent<Rigidbody>();
			// Once released, the ball is a dynamic, solid body moving off at speed, and Ready
			// comes back a second later.
			Assert.False(rb.isKinematic || ball.GetComponent<Collider>().isTrigger);
			Assert.True(rb.velocity.x > 5f && rb.velocity.z > 1f);
			Assert.True(Logged("ran ThrowFar") && !jalmera.GetBool("Ready"));
			Loop.RunSeconds(1f);
			Assert.True(jalmera.GetBool("Ready"));
		}

		[Fact]
		public void ThrowExitSweepsLeftThenThrowsLongAlongTheExitVector()
		{
			Animator jalmera;
			ThrowBall ball = Ball(out jalmera);
			// With no click, ThrowExit sweeps the aim to -0.5 over half a second, sets ThrowLong
			// and throws upward along throwExitVector (0,1,0) without either cutscene.
			ball.ThrowExit();
			Loop.RunSeconds(0.5f);
			Assert.Equal(-0.5f, jalmera.GetFloat("ThrowLeftRight"), 1);
			Loop.RunSeconds(0.55f);
			Assert.True(jalmera.GetBool("ThrowLong"));
			jalmera.CrossFade("Base.ThrowBlendTree", 0.5f);
			Loop.RunSeconds(0.3f);
			Assert.True(ball.GetComponent<Rigidbody>().velocity.y > 0f);
			Assert.False(Logged("ran ThrowFar") || Logged("ran ThrowNear"));
		}
	}
}
