/*
 * Checks that JalmeraCathedral, moved to the atrium and then to the sanctuary, swaps its Animator
 * controller, parents itself and the iPad transform to the matching offsets, and lands on their
 * positions and rotation.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.DehydrationCathedral
{
	public class JalmeraCathedralTests : Scene
	{
		[Fact]
		public void MovesBetweenAtriumAndSanctuary()
		{
			JalmeraCathedral j = Make<JalmeraCathedral>("Jalmera");
			Animator anim = j.gameObject.AddComponent<Animator>();
			j.atriumController = new RuntimeAnimatorController { name = "Atrium" };
			j.sanctuaryController = new RuntimeAnimatorController { name = "Sanctuary" };
			j.iPad = new GameObject("iPad").transform;
			// Starting the iPad at (9, 9, 9), away from both offsets, makes the later position
			// checks show that it was moved rather than left where it was.
			j.iPad.position = new Vector3(9, 9, 9);
			j.characterAtriumOffset = new GameObject("charAtrium").transform;
			j.characterAtriumOffset.position = new Vector3(1, 0, 2);
			j.characterAtriumOffset.rotation = Quaternion.Euler(0, 90, 0);
			j.atriumOffset = new GameObject("atrium").transform;
			j.atriumOffset.position = new Vector3(1, 1, 2);
			j.characterSanctuaryOffset = new GameObject("charSanctuary").transform;
			j.characterSanctuaryOffset.position = new Vector3(-5, 0, 0);
			j.sanctuaryOffset = new GameObject("sanctuary").transform;

			j.MoveToAtrium();
			Loop.Run(1);
			Assert.Same(j.atriumController, anim.runtimeAnimatorController);
			// The atrium controller is expected to enter IdleSteps, while the sanctuary controller
			// checked below enters Idle.
			Assert.Equal(Animator.StringToHash("Base Layer.IdleSteps"), anim.GetCurrentAnimatorStateInfo(0).nameHash);
			Assert.Same(j.characterAtriumOffset, j.transform.parent);
			Assert.True(Vector3.Distance(new Vector3(1, 0, 2), j.transform.position) < 1e-4f);
			Assert.True(Quaternion.Angle(Quaternion.Euler(0, 90, 0), j.transform.rotation) < 0.01f);
			Assert.Same(j.atriumOffset, j.iPad.parent);
			Assert.True(Vector3.Distance(new Vector3(1, 1, 2), j.iPad.position) < 1e-4f);

			// No Loop.Run follows this call, so the sanctuary move must take effect within the
			// call itself, unlike the atrium move above.
			j.MoveToSanctuary();
			Assert.Same(j.sanctuaryController, anim.runtimeAnimatorController);
			Assert.Equal(Animator.StringToHash("Base Layer.Idle"), anim.GetCurrentAnimatorStateInfo(0).nameHash);
			Assert.Same(j.sanctuaryOffset, j.iPad.parent);
			Assert.True(Vector3.Distance(new Vector3(-5, 0, 0), j.transform.position) < 1e-4f);
		}
	}
}
