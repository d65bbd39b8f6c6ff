/*
 * Tests JalmeraRandomAnimations. A RandomlyAnimate message makes Jalmera point, and the More sound
 * plays exactly when the More flag is set, unless the toy's time of day has reached the
 * animal-escape stage. JalmeraLaugh sets the Laugh flag and plays the laugh.
 */
using UnityEngine;
using Xunit;
using static Game.Tests.ParkPondRace.ParkActors;

namespace Game.Tests.ParkPondRace
{
	public class ToyJalmeraTests : ParkScene
	{
		[Fact]
		public void JalmeraAsksForMoreOrPointsBeforeTheAnimalsEscapeAndLaughsAtTheToy()
		{
			MainCamera(Vector3.zero);
			Animator anim = Add<Animator>("Jalmera");
			JalmeraRandomAnimations j = anim.gameObject.AddComponent<JalmeraRandomAnimations>();
			j.jalmeraMore = Sound("More");
			j.jalmeraLaugh = Sound("Laugh");
			j.toySpeaker = Add<AudioSource>("ToySpeaker");
			j.terminalToy = Off("Toy").AddComponent<TerminalToy>();
			Loop.Run(1);
			j.SendMessage("RandomlyAnimate");
			Loop.RunSeconds(0.6f);
			Assert.Equal(1, anim.GetInteger("Point"));
			Assert.Equal(anim.GetBool("More"), j.jalmeraMore.source.isPlaying);
			anim.SetInteger("Point", 0);
			// At the escape stage the same message leaves Point at 0.
			j.terminalToy.timeOfDayID = j.terminalToy.animalEscapeStage;
			j.SendMessage("RandomlyAnimate");
			Loop.RunSeconds(0.6f);
			Assert.Equal(0, anim.GetInteger("Point"));
			j.JalmeraLaugh();
			Loop.Run(2);
			Assert.True(anim.GetBool("Laugh"));
			Assert.True(j.jalmeraLaugh.source.isPlaying);
		}
	}
}
