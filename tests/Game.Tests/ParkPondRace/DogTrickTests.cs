using Holoville.HOTween;
using UnityEngine;
using Xunit;
using static Game.Tests.ParkPondRace.ParkActors;

namespace Game.Tests.ParkPondRace
{
	public class DogTrickTests : ParkScene
	{
		/// <summary>
		/// Kept as fields so the tests can read the animator parameters that the interaction sets.
		/// </summary>
		Animator jalmera, dog;

		JalmeraAndDogInteraction2 Tricks()
		{
			Add<AC.PlayerInteraction>("GameEngine").tag = "GameEngine";
			GameObject go = Off("DogTricks");
			JalmeraAndDogInteraction2 t = go.AddComponent<JalmeraAndDogInteraction2>();
			t.jalmeraAnim = jalmera = Add<Animator>("Jalmera");
			t.dogAnim = dog = Add<Animator>("Dog");
			// Fills every public Cutscene field by reflection with a logging cutscene named after
			// the field, so a test can check, for example, Logged("ran getWildCutscene").
			foreach (System.Reflection.FieldInfo f in typeof(JalmeraAndDogInteraction2).GetFields())
				if (f.FieldType == typeof(AC.Cutscene)) f.SetValue(t, Cut(f.Name));
			t.trickCameraCutscenes = new[] { Cut("Trick0"), Cut("Trick1"), Cut("Trick2") };
			// The MeshRenderer goes on the TextMesh's object, and the test later reads the chosen
			// line through GetComponent<TextMesh>.
			t.dogGetDownText = Add<TextMesh>("GetDown").gameObject.AddComponent<MeshRenderer>();
			t.dogSitDownText = Add<TextMesh>("SitDown").gameObject.AddComponent<MeshRenderer>();
			t.dogGetDownTextVariations = new[] { "Down!", "Get down!" };
			t.dogSitDownTextVariations = new[] { "Sit!", "Sit down!" };
			t.treat = Add<DoggyTreat>("Treat").transform;
			t.treatThrowTarget = new GameObject("Up").transform;
			t.treatThrowTarget.position = new Vector3(0, 3, 1);
			t.treatDropTarget = new GameObject("Floor").transform;
			t.treatDropTarget.position = new Vector3(0, 0, 2);
			// Activated only after every field above is assigned.
			go.SetActive(true);
			return t;
		}

		[Fact]
		public void TreatForJalmeraThenATrickEarnsATreatAndASecondSuccessGoesWild()
		{
			JalmeraAndDogInteraction2 t = Tricks();
			t.StartInteraction();
			t.GiveJalmeraTreat();
			Assert.Equal(1, dog.GetInteger("excite"));
			t.DoDogTrick(0);
			Loop.Run(1);
			Assert.True(Logged("ran Trick0") && dog.GetInteger("trick") == 1);
			t.DogDoneTrick();
			// The excitement cutscene and an excite level of 2 are expected only after the 2.6
			// second wait.
			Loop.RunSeconds(2.6f);
			Assert.True(Logged("ran getExcitedCutscene") && dog.GetInteger("excite") == 2);
			t.DogGetDown();
			Assert.Contains(t.dogSitDownText.GetComponent<TextMesh>().text, t.dogSitDownTextVariations);
			t.DogSitDown();
			Assert.False(t.dogSitDownText.enabled);
			Loop.RunSeconds(5.1f);
			Assert.Equal(1, jalmera.GetInteger("treat"));
			t.DoDogTrick(2);
			// The test expects trick index 2 to reach the dog animator as a random value of 3.
			Assert.Equal(3f, dog.GetFloat("random"));
			t.DogDoneTrick();
			Loop.RunSeconds(2.6f);
			Assert.True(Logged("ran getWildCutscene") && dog.GetInteger("excite") == 3);
		}

		[Fact]
		public void ThrownTreatFliesUpThenDownAndIsDroppedUnlessCaught()
		{
			JalmeraAndDogInteraction2 t = Tricks();
			t.DoDogTrick(1);
			t.ThrowTreat();
			Loop.RunSeconds(3.25f);
			// Midway through the throw, the treat is expected at the throw target's height of 3,
			// to two decimals. After 3.1 seconds more it rests at the drop target (0,0,2) and the
			// trick parameter is back to -1.
			Assert.Equal(3f, t.treat.position.y, 2);
			Loop.RunSeconds(3.1f);
			Assert.Equal(new Vector3(0, 0, 2), t.treat.position);
			Assert.Equal(-1, dog.GetInteger("trick"));
			// Waits out the rest of the first throw before throwing again.
			Loop.RunSeconds(7.6f);
			t.ThrowTreat();
			Loop.RunSeconds(1f);
			t.CatchTreat();
			t.treat.GetComponent<DoggyTreat>().CaughtTreat();
			// A catch is expected to stop the "ThrowTreat" tween and hide the treat, and the
			// end-throw cutscene follows within 2.1 seconds.
			Assert.False(HOTween.IsTweening("ThrowTreat") || t.treat.gameObject.activeSelf);
			Loop.RunSeconds(2.1f);
			Assert.True(Logged("ran endThrowCutscene"));
		}
	}
}
