/*
 * Builds the play-table toy with its sounds, levers, hotspots and three AC variables, then checks
 * its stages. Play spins the arrow, plays an animal and advances the time stage and lever. The
 * mode-switch stage runs the sorry cutscene, and rewinding at stage 0 plays the voice once the
 * presses stop. Character mode writes the chosen name and reveals the time lever when the toy is
 * raised. Stage counts and angles in the assertions follow from the mode and choices each test
 * makes.
 */
using AC;
using IxdaRen.DynamicWaterSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests.HospitalTerminalMoon
{
	// The play-table toy with its sounds, levers, hotspots and AC variables, as the terminal scene has it.
	public abstract class ToyScene : HospitalScene
	{
		protected TerminalToy toy;
		protected Hotspot choice, timeHot, pigHot;
		protected GVar timeVar, charVar;

		protected TerminalToy Toy(TerminalToy.ToyMode mode = TerminalToy.ToyMode.ANIMAL)
		{
			timeVar = Var("terminalToyTime", 1);
			charVar = Var("characterChoice", 2);
			// terminalIsAtToy starts at 1; the character test expects IsAtToy to be true.
			Var("terminalIsAtToy", 3).val = 1;
			toy = Make<TerminalToy>("Toy");
			// The toy starts kinematic with buoyancy attached; BuoyOn and the terminal flood are
			// what release it.
			toy.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			toy.gameObject.AddComponent<BuoyancyForce>();
			toy.toyMode = mode;
			TerminalToySounds s = Make<TerminalToySounds>("Sounds");
			s.toyControls = s.gameObject.AddComponent<AudioSource>();
			s.toySpeaker = Make<AudioSource>("Speaker");
			// Clips are named relative to resourcesPath, and the tests read "pig0" and "rewind"
			// back as speaker clip names.
			s.pigSounds = new[] { "pig0", "pig1" };
			s.horseSounds = s.cowSounds = s.duckSounds = new[] { "x" };
			s.toyMainLeverSounds = new[] { "main" };
			s.toyTimeControlSounds = new[] { "time" };
			s.toyAnimalButtonSounds = new[] { "button" };
			s.tapeRewindSound = "rewind";
			s.resourcesPath = "Toy/";
			toy.toySounds = s;
			toy.choiceLever = new GameObject("Choice").transform;
			toy.timeLever = new GameObject("TimeLever").transform;
			toy.sunLever = new GameObject("Sun").transform;
			toy.arrow = new GameObject("Arrow").transform;
			toy.choiceLeverCurve = AnimationCurve.Linear(0, 0, 1, 1);
			toy.choiceLeverHotspot = choice = Hot("ChoiceHot");
			toy.timeLeverHotspot = timeHot = Hot("TimeHot");
			pigHot = Hot("PigHot");
			toy.animalHotspots = new[] { pigHot };
			toy.characterHotspots = new[] { Hot("AlexHot") };
			toy.animalAssets = new GameObject[0];
			toy.characterAssets = new GameObject[0];
			toy.sorryGuysCutscene = Cut("sorry");
			toy.sorryGuysVOOnlyCutscene = Cut("sorryVO");
			toy.charSelectCutscene = Cut("charSelect");
			toy.timeLeverControl = Make<TimeLeverControl>("LeverMesh");
			toy.timeLeverControl.gameObject.AddComponent<MeshRenderer>();
			Loop.Run(1);
			return toy;
		}
	}

	public class TerminalToyTests : ToyScene
	{
		[Fact]
		public void PlayAdvancesStageSpinsArrowAndPlaysAnimal()
		{
			Toy();
			// Animal mode gives 8 stages; the time hotspot starts off and the time variable starts
			// at 0.
			Assert.Equal(8, toy.timeCount);
			Assert.False(timeHot.IsOn());
			Assert.Equal(0, timeVar.val);
			toy.Play();
			Loop.Run(1);
			Assert.Contains("DoPlay: turnOff choiceLever", Logs);
			Assert.False(choice.IsOn());
			// About 2.4 s after Play the speaker plays the first pig clip and the arrow stands at
			// 78.75 degrees.
			Loop.RunSeconds(2.4f);
			Assert.Equal("pig0", toy.toySounds.toySpeaker.clip.name);
			Assert.True(toy.toySounds.toySpeaker.isPlaying);
			Assert.Equal(78.75f, toy.arrow.localEulerAngles.z, 0.01f);
			Loop.RunSeconds(2f);
			// By 4.4 s the stage is 1 in both the toy and the AC variable. The lever sits at
			// Lerp(-20, 20, 1/7) across 8 stages, -20 + 40/7 ≈ -14.29, which reads back as 345.71.
			Assert.Equal(1, toy.timeOfDayID);
			Assert.Equal(1, timeVar.val);
			Assert.Equal(360f + Mathf.Lerp(-20, 20, 1f / 7f), toy.timeLever.localEulerAngles.z, 1);
			Assert.True(choice.IsOn());
			Assert.True(pigHot.IsOn());
			Loop.RunSeconds(3f);
			// timeLerp eases toward timeLeverLerp and must not overshoot it.
			Assert.True(toy.timeLerp > 0f && toy.timeLerp < toy.timeLeverLerp + 1e-4f);
		}

		[Fact]
		public void AnimalsEscapeAndModeSwitchRunsSorryCutscene()
		{
			Toy();
			// Choosing animal 3 adds a ninth stage and puts the mode switch at stage 8.
			toy.ChooseAnimal(3);
			Assert.Equal(9, toy.timeCount);
			Assert.Equal(8, toy.modeSwitchStage);
			// Playing from stage 8 spins the arrow back to 0, hides the animal hotspot, runs the
			// sorry cutscene once and leaves the stage at 8; TimeButton then steps back to 7 and
			// restores the hotspot.
			toy.SetTime(8);
			toy.Play();
			Loop.RunSeconds(6f);
			Assert.Equal(0f, Mathf.DeltaAngle(0f, toy.arrow.localEulerAngles.z), 1);
			Assert.False(pigHot.IsOn());
			Assert.Equal(1, ((CountCut)toy.sorryGuysCutscene).runs);
			Assert.Equal(8, toy.timeOfDayID);
			toy.TimeButton();
			Assert.Equal(7, toy.timeOfDayID);
			Assert.True(pigHot.IsOn());
		}

		[Fact]
		public void RewindAtStageZeroPlaysVoiceOnceAfterLastPress()
		{
			Toy();
			// Two presses a second apart: 1.5 s after the last press the voice cutscene has not
			// run, but by 2 s it has run exactly once.
			toy.TimeButton();
			Loop.RunSeconds(1f);
			toy.TimeButton();
			Loop.RunSeconds(1.5f);
			Assert.Equal(0, ((CountCut)toy.sorryGuysVOOnlyCutscene).runs);
			Loop.RunSeconds(0.5f);
			Assert.Equal(1, ((CountCut)toy.sorryGuysVOOnlyCutscene).runs);
			Assert.Equal("rewind", toy.toySounds.toySpeaker.clip.name);
			Assert.True(toy.isRewinding);
		}

		[Fact]
		public void ChoosePersonWritesNameAndCharacterModeRevealsLever()
		{
			Toy();
			// Character mode has 7 stages; person 3 writes a name into the character variable and
			// sets arrowAngle to 146.25.
			toy.SetMode(1);
			Assert.Equal(7, toy.timeCount);
			toy.ChoosePerson(3);
			Assert.Equal("Jordan", charVar.textVal);
			Assert.Equal(146.25f, toy.arrowAngle);
			Assert.True(toy.IsAtToy());
			Animation anim = toy.gameObject.AddComponent<Animation>();
			anim.AddClip(new AnimationClip { name = "LowerToy" }, "LowerToy");
			// RaiseToy plays LowerToy backwards at speed -1; once the clip length has passed, the
			// time hotspot and lever mesh are shown.
			toy.RaiseToy();
			Assert.Equal(-1f, anim["LowerToy"].speed);
			Loop.RunSeconds(anim["LowerToy"].length + 0.1f);
			Assert.True(timeHot.IsOn());
			Assert.True(toy.timeLeverControl.GetComponent<MeshRenderer>().enabled);
			// 0.4 s after TurnOff both lever hotspots are off; BuoyOn then hands the toy to
			// physics with buoyancy enabled.
			toy.TurnOff();
			Loop.RunSeconds(0.4f);
			Assert.False(choice.IsOn());
			Assert.False(timeHot.IsOn());
			toy.BuoyOn();
			Assert.False(toy.GetComponent<Rigidbody>().isKinematic);
			Assert.True(toy.GetComponent<BuoyancyForce>().enabled);
		}
	}
}
