/*
 * Tests how the Ryan controller stages the family. Actor builds Amy and Jalmera, each with a
 * non-started PositionAtTarget and a child Animator model. Family builds Ryan inactive, wires his
 * animators, companions, song and seven offset transforms, then activates him and runs one frame.
 * The tests call Ryan's staging methods and read back positions, animator parameters,
 * PositionAtTarget targets and model visibility from all three actors.
 */
using AC;
using UnityEngine;
using Xunit;

namespace Game.Tests.AdriftUnderwater
{
	public class FamilyTests : StoryScene
	{
		AdriftRyanController ryan;
		AdriftAmyController amy;
		AdriftJalmeraController jalmera;

		static T Actor<T>(string name) where T : MonoBehaviour
		{
			GameObject go = new GameObject(name);
			go.AddComponent<PositionAtTarget>().turnOn = false;
			// The model is a child, so GetComponentInChildren finds its Animator. The tests read
			// the Bench and Dock flags from it and check whether it is active.
			new GameObject(name + "Model", typeof(Animator)).transform.SetParent(go.transform, false);
			return go.AddComponent<T>();
		}

		void Family()
		{
			Director();
			new GameObject("FPCam", typeof(FirstPersonCamera)) { tag = "FirstPersonCamera" };
			amy = Actor<AdriftAmyController>("Amy");
			jalmera = Actor<AdriftJalmeraController>("Jalmera");
			GameObject go = new GameObject("Ryan");
			go.AddComponent<PositionAtTarget>().turnOn = false;
			// Ryan stays inactive until every field is wired. Unity delays Awake and OnEnable of
			// components on an inactive object until SetActive(true), so his startup sees the full
			// setup.
			go.SetActive(false);
			ryan = go.AddComponent<AdriftRyanController>();
			ryan.animator = new GameObject("RyanModel").AddComponent<Animator>();
			ryan.animator.transform.SetParent(go.transform, false);
			ryan.ukeAnimator = new GameObject("Uke").AddComponent<Animator>();
			ryan.amyController = amy;
			ryan.jalmeraController = jalmera;
			ryan.jesusLovesMe = Sound("JesusLovesMe", "song");
			// The same RuntimeAnimatorController instance is shared by the swim, uke and bench
			// slots.
			ryan.swimController = ryan.ukeController = ryan.benchController = new RuntimeAnimatorController();
			// m[4] keeps the default origin, which is why Jalmera is expected at Vector3.zero
			// after MoveToSurfaceOffset.
			Transform[] m = new Transform[7];
			for (int i = 0; i < 7; i++) m[i] = new GameObject("Offset" + i).transform;
			// Each offset has its own position so a test can tell which one an actor moved to.
			// MoveToSwimOffset lands on m[1] at (0,0,5), and MoveToSurfaceOffset on m[3] at
			// (7,0,0).
			m[0].position = new Vector3(1f, 0f, 0f); m[1].position = new Vector3(0f, 0f, 5f); m[2].position = new Vector3(3f, 1f, 0f);
			m[3].position = new Vector3(7f, 0f, 0f); m[5].position = new Vector3(0f, 0f, 4f); m[6].position = new Vector3(2f, 0f, 4f);
			ryan.offsetRyanUke = m[0]; ryan.offsetRyanSurface = m[1]; ryan.offsetRyanBench = m[2]; ryan.offsetRyanJesus = m[3];
			ryan.offsetJalmeraDock = m[4]; ryan.offsetRyanArcade = m[5]; ryan.geoArcadeCabinet = m[6];
			// With a 1 s strum timeout, the test waits 1.2 s after the last E press and expects
			// uke mode to have ended.
			ryan.strumTimeOut = 1f;
			go.SetActive(true);
			Loop.Run(1);
		}

		[Fact]
		public void UkeStrummingEndsTheStoryOnce()
		{
			Family();
			// Before Uke, the model is hidden and turned 90 degrees about Y.
			Assert.False(ryan.animator.gameObject.activeSelf);
			Near(new Vector3(0f, 90f, 0f), ryan.animator.transform.localEulerAngles);
			ryan.Uke();
			Assert.True(ryan.ukeMode && ryan.animator.gameObject.activeSelf);
			Assert.Equal(1, ryan.ukeAnimator.GetInteger("play"));
			Assert.Same(ryan.offsetRyanUke, ryan.GetComponent<PositionAtTarget>().target);
			// Three seconds without a strum do not end the story.
			Loop.RunSeconds(3f);
			Assert.Equal(0, Runs(Mgr.cutsceneJesusStoryEnd));
			Press(KeyCode.E);
			// A strum sets Strum somewhere in 1..3 and Cords somewhere in 1..5.
			Assert.InRange(ryan.animator.GetInteger("Strum"), 1, 3);
			Assert.InRange(ryan.animator.GetFloat("Cords"), 1f, 5f);
			Loop.Run(1);
			// Feet tracks (sin(time)+1)/2; for example, 0.5 when the sine is 0.
			Assert.Equal((Mathf.Sin(Time.time) + 1f) * 0.5f, ryan.animator.GetFloat("Feet"), 4);
			Loop.RunSeconds(1.2f);
			Assert.False(ryan.ukeMode);
			// The story-end cutscene runs exactly once, two frames after uke mode ends.
			Loop.Run(2);
			Assert.Equal(1, Runs(Mgr.cutsceneJesusStoryEnd));
		}

		[Fact]
		public void StagingMovesTheFamily()
		{
			Family();
			ryan.MoveToSwimOffset();
			Near(new Vector3(0f, 0f, 5f), ryan.transform.position);
			Assert.True(ryan.animator.GetBool("Treading"));
			// The swim move hides Amy's model, which is found with includeInactive.
			Assert.False(amy.GetComponentInChildren<Animator>(true).gameObject.activeSelf);
			ryan.LookUp();
			Loop.RunSeconds(1f);
			// One second after LookUp, animator layer 3 weighs about 0.5.
			Assert.InRange(ryan.animator.GetLayerWeight(3), 0.45f, 0.55f);
			ryan.MoveToBenchOffset();
			Assert.Same(ryan.offsetRyanBench, amy.GetComponent<PositionAtTarget>().target);
			Assert.True(amy.GetComponentInChildren<Animator>().GetBool("Bench"));
			Assert.Equal(Animator.StringToHash("Bench"), ryan.animator.GetCurrentAnimatorStateInfo(0).shortNameHash);
			ryan.MoveToSurfaceOffset();
			Near(new Vector3(7f, 0f, 0f), ryan.transform.position);
			Assert.Equal(Vector3.zero, jalmera.transform.position);
			Assert.True(jalmera.GetComponentInChildren<Animator>().GetBool("Dock"));
			ryan.MoveArcadeOutOfWay();
			Loop.RunSeconds(1.1f);
			// The cabinet at (2,0,4) is expected pushed 2 units further along its direction from
			// the origin, to about (2.894,0,5.789).
			Near(new Vector3(2f, 0f, 4f) + new Vector3(2f, 0f, 4f).normalized * 2f, ryan.geoArcadeCabinet.position);
			ryan.Sink();
			Assert.True(ryan.animator.GetBool("Sinking"));
			Assert.Contains("Sinking", Logs);
			ryan.TurnOff();
			// TurnOff hides both Ryan's model and Jalmera's model.
			Assert.False(ryan.animator.gameObject.activeSelf || jalmera.GetComponentInChildren<Animator>(true).gameObject.activeSelf);
		}
	}
}
