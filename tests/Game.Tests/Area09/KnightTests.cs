using UnityEngine;
using Xunit;

namespace Game.Tests.Area09
{
	public class KnightTests : Area09Scene
	{
		Knight Ready()
		{
			Floor();
			Knight k = MakeKnight();
			k.EnableControl();
			Loop.Run(10);
			return k;
		}

		[Fact]
		public void J2_RunsJumpsCrouchesAndThrowsTheLance()
		{
			Knight k = Ready();
			Assert.True(k.isGrounded);
			float x0 = k.transform.position.x;
			Input.SetKey(KeyCode.D, true);
			Loop.Run(30);
			Input.SetKey(KeyCode.D, false);
			float dx = k.transform.position.x - x0;
			Assert.InRange(dx, 180f * 25 / 60f, 180f * 30 / 60f + 1f);
			Input.SetKey(KeyCode.W, true);
			Loop.Run(1);
			System.Console.WriteLine("DBG " + k.transform.position + " " + k.input.WasActionRequested(CharacterAction.Jump) + " " + k.platformShooterController.isGrounded+ " " + k.platformShooterController.isShooting+ " " + k.platformShooterController.canJump+ " " + k.isActive);
			Input.SetKey(KeyCode.W, false);
			for (int i=0;i<5;i++){Loop.Run(1);System.Console.WriteLine("DBG " + k.transform.position + " " + k.platformShooterController.controller2d.velocity+" "+k.platformShooterController.velocity);}
			Assert.False(k.isGrounded);
			Assert.True(k.transform.position.y > 110f);
			Loop.Run(60);
			Assert.True(k.isGrounded);
			Input.SetKey(KeyCode.S, true);
			Loop.Run(2);
			Assert.True(k.isCrouching);
			Assert.Equal(153f, k.GetComponent<BoxCollider2D>().size.y);
			Input.SetKey(KeyCode.S, false);
			Loop.Run(2);
			Assert.False(k.isCrouching);

			Projectile lance = MakeLance();
			k.lancePrefab = lance;
			k.PutArmorOn();
			Press(KeyCode.Space);
			Assert.True(k.platformShooterController.isShooting);
			k.GetComponentInChildren<AttackListener>().AttackThrow();
			Assert.Equal(1, ObjectPool.CountSpawned(lance.gameObject));
			Loop.RunSeconds(0.65f);
			Assert.False(k.platformShooterController.isShooting);
		}

		Projectile MakeLance()
		{
			GameObject go = Off("Lance");
			go.AddComponent<BoxCollider2D>();
			LanceProjectile l = go.AddComponent<LanceProjectile>();
			l.speed = 600f;
			l.timeToLive = 2f;
			return l;
		}
	}
}
