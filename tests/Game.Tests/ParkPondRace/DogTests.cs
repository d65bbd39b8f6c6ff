/*
 * Checks the couch play between jalmera and the dog, and the dog's sounds. A stand-and-pet need
 * met by the dog standing is answered with petting, then joy and a new need. Sitting while a lay
 * need is wanted earns a no. Laying and standing events set jalmera's Idle. The sound controller
 * moves between looping states but refuses changes during a transition.
 */
using UnityEngine;
using Xunit;
using static Game.Tests.ParkPondRace.ParkActors;

namespace Game.Tests.ParkPondRace
{
	public class DogTests : ParkScene
	{
		JalmeraAndDogInteraction Couch(out Animator jalmera, out Animator dog)
		{
			// The host stays inactive until the animators and cutscenes are assigned.
			GameObject go = Off("DogPlay");
			JalmeraAndDogInteraction play = go.AddComponent<JalmeraAndDogInteraction>();
			play.jalmeraAnim = jalmera = Add<Animator>("Jalmera");
			play.dogAnim = dog = Add<Animator>("Dog");
			play.enableDogMainActions = Cut("EnableMain");
			play.disableDogMainActions = Cut("DisableMain");
			play.enableDogStandUp = Cut("EnableStandUp");
			play.enableDogLayingAction = Cut("EnableLaying");
			go.SetActive(true);
			return play;
		}

		[Fact]
		public void LeanInThatFitsTheNeedGetsPettedThenJalmeraIsHappyAndPicksANewNeed()
		{
			Animator jalmera, dog;
			JalmeraAndDogInteraction play = Couch(out jalmera, out dog);
			play.EnableDog(1);
			// Lay needs show as CouchPat; other needs raise Want to at least 1, and Want is back
			// at 0 within 1.6 s.
			Assert.True(Logged("jalmera just decided his need: " + play.joelsNeed));
			bool lay = play.joelsNeed == JalmeraAndDogInteraction.JoelsNeed.LAY_AND_PET || play.joelsNeed == JalmeraAndDogInteraction.JoelsNeed.LAY_AND_LICK;
			Assert.True(lay ? jalmera.GetBool("CouchPat") : jalmera.GetInteger("Want") >= 1);
			Loop.RunSeconds(1.6f);
			Assert.Equal(0, jalmera.GetInteger("Want"));
			// Forcing STAND_AND_PET before the stand choice makes the dog stand (6) and jalmera
			// pet within three frames. After 7.1 s petting ends in Clapping or More, and 4.1 s
			// later a new need, different from the last, is logged.
			play.joelsNeed = JalmeraAndDogInteraction.JoelsNeed.STAND_AND_PET;
			play.DogStandActionChoice();
			Loop.Run(3);
			Assert.True(dog.GetInteger("Standing") == 6 && jalmera.GetInteger("Pet") == 1);
			Loop.RunSeconds(7.1f);
			Assert.Equal(0, jalmera.GetInteger("Pet"));
			Assert.True(jalmera.GetBool("Clapping") || jalmera.GetBool("More"));
			Logs.Clear();
			Loop.RunSeconds(4.1f);
			Assert.True(Logged("jalmera just decided his need"));
			Assert.NotEqual(JalmeraAndDogInteraction.JoelsNeed.STAND_AND_PET, play.joelsNeed);
		}

		[Fact]
		public void SittingWhenJalmeraWantsTheCouchGetsANoAndLayingEventsMoveJalmera()
		{
			Animator jalmera, dog;
			JalmeraAndDogInteraction play = Couch(out jalmera, out dog);
			DogAnimationEventsHandler events = dog.gameObject.AddComponent<DogAnimationEventsHandler>();
			events.animatorController = play;
			play.EnableDog(1);
			play.joelsNeed = JalmeraAndDogInteraction.JoelsNeed.LAY_AND_PET;
			Loop.RunSeconds(1.6f);
			// With a lay need, sitting sets Sitting to 1 within 0.6 s, but No is set only by about
			// 2.7 s after the sit.
			play.DogSit();
			Loop.RunSeconds(0.6f);
			Assert.True(dog.GetInteger("Sitting") == 1 && !jalmera.GetBool("No"));
			Loop.RunSeconds(2.1f);
			Assert.True(jalmera.GetBool("No"));
			// The laying event sets jalmera's Idle to 0 and the standing event sets it to 1.
			events.SendMessage("DogIsLaying");
			Loop.Run(1);
			Assert.Equal(0, jalmera.GetInteger("Idle"));
			events.SendMessage("DogIsStanding");
			Loop.Run(1);
			Assert.Equal(1, jalmera.GetInteger("Idle"));
		}

		DogSoundController Sounds()
		{
			MainCamera(Vector3.zero);
			DogSoundController c = Add<DogSoundController>("DogSounds");
			c.dogPant = Sound("Pant"); c.dogChew = Sound("Chew"); c.dogExcited = Sound("Excited"); c.dogWild = Sound("Wild"); c.dogBark = Sound("Bark");
			// The four state sounds are set to loop; the bark is not, and it plays alongside
			// whichever state is current.
			foreach (ManagedSound m in new[] { c.dogPant, c.dogChew, c.dogExcited, c.dogWild }) m.source.loop = true;
			c.dogEnabled = true;
			return c;
		}

		[Fact]
		public void EachDogStateFadesTheOthersOutAndLocksChangesForTheTransition()
		{
			DogSoundController c = Sounds();
			DogAnimationEventsHandler events = Add<DogAnimationEventsHandler>("Dog");
			events.dogSoundController = c;
			events.DogPantSound();
			Loop.RunSeconds(0.2f);
			Assert.True(c.dogPant.source.isPlaying);
			// A chew request 0.2 s after pant is refused while the pant transition holds its lock.
			// By 0.6 s it is accepted, and a second later chew is playing and pant has stopped.
			events.DogChewSound();
			Assert.Equal(DogSoundController.DogState.PANT, c.dogState);
			Loop.RunSeconds(0.4f);
			events.DogChewSound();
			Assert.Equal(DogSoundController.DogState.CHEW, c.dogState);
			Loop.RunSeconds(1f);
			Assert.True(c.dogChew.source.isPlaying && !c.dogPant.source.isPlaying);
			c.DogBarkSound();
			Loop.RunSeconds(0.1f);
			Assert.True(c.dogBark.source.isPlaying);
		}
	}
}
