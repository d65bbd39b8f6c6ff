using Holoville.HOTween;
using UnityEngine;
using Xunit;
using static Game.Tests.Area08.ParkActors;

namespace Game.Tests.Area08
{
	public class DogTrickTests : ParkScene
	{
		Animator jalmera, dog;

		JalmeraAndDogInteraction2 Tricks()
		{
			Add<AC.PlayerInteraction>("GameEngine").tag = "GameEngine";
			GameObject go = Off("DogTricks");
			JalmeraAndDogInteraction2 t = go.AddComponent<JalmeraAndDogInteraction2>();
			t.jalmeraAnim = jalmera = Add<Animator>("Jalmera");
			t.dogAnim = dog = Add<Animator>("Dog");
			foreach (System.Reflection.FieldInfo f in typeof(JalmeraAndDogInteraction2).GetFields())
				if (f.FieldType == typeof(AC.Cutscene)) f.SetValue(t, Cut(f.Name));
			t.trickCameraCutscenes = new[] { Cut("Trick0"), Cut("Trick1"), Cut("Trick2") };
			t.dogGetDownText = Add<TextMesh>("GetDown").gameObject.AddComponent<MeshRenderer>();
			t.dogSitDownText = Add<TextMesh>("SitDown").gameObject.AddComponent<MeshRenderer>();
			t.dogGetDownTextVariations = new[] { "Down!", "Get down!" };
			t.dogSitDownTextVariations = new[] { "Sit!", "Sit down!" };
			t.treat = Add<DoggyTreat>("Treat").transform;
			t.treatThrowTarget = new GameObject("Up").transform;
			t.treatThrowTarget.position = new Vector3(0, 3, 1);
			t.treatDropTarget = new GameObject("Floor").transform;
			t.treatDropTarget.position = new Vector3(0, 0, 2);
			go.SetActive(true);
			return t;
		}

		[Fact]
		public void J5_TreatForJalmeraThenATrickEarnsATreatAndASecondSuccessGoesWild()
		{
			JalmeraAndDogInteraction2 t = Tricks();
			Assert.False(t.dogGetDownText.enabled || t.dogSitDownText.enabled);
			t.StartInteraction();
			Assert.Equal(1, jalmera.GetInteger("treat"));
			Loop.Run(1);
			Assert.True(Logged("ran enableGiveJalmeraTreat"));
			t.GiveJalmeraTreat();
			Assert.Equal(0, jalmera.GetInteger("treat"));
			Assert.Equal(1, dog.GetInteger("excite"));
			t.DoDogTrick(0);
			Loop.Run(1);
			Assert.True(Logged("ran Trick0") && Logged("ran enableDogTricks") && Logged("ran disableDogTricks"));
			Assert.Equal(1, dog.GetInteger("trick"));
			Assert.Equal(1, jalmera.GetInteger("excite"));
			t.DogDoneTrick();
			Assert.Equal(1, jalmera.GetInteger("treat"));
			Loop.RunSeconds(2.6f);
			Assert.True(Logged("ran eatTreatCutscene") && Logged("ran getExcitedCutscene"));
			Assert.Equal(2, dog.GetInteger("excite"));
			Assert.Equal(0, jalmera.GetInteger("treat"));
			t.DogGetDown();
			Assert.True(t.dogSitDownText.enabled);
			string said = t.dogSitDownText.GetComponent<TextMesh>().text;
			Assert.Contains(said, t.dogSitDownTextVariations);
			t.DogSitDown();
			Assert.False(t.dogSitDownText.enabled);
			Assert.Equal(0, dog.GetInteger("excite"));
			Loop.RunSeconds(5.1f);
			Assert.Equal(1, jalmera.GetInteger("treat"));
			t.DoDogTrick(2);
			Assert.Equal(3f, dog.GetFloat("random"));
			t.DogDoneTrick();
			Loop.RunSeconds(2.6f);
			Assert.True(Logged("ran getWildCutscene"));
			Assert.Equal(3, dog.GetInteger("excite"));
			Assert.Equal(2, jalmera.GetInteger("excite"));
		}

		[Fact]
		public void J5_ThrownTreatFliesUpThenDownAndIsDroppedUnlessCaught()
		{
			JalmeraAndDogInteraction2 t = Tricks();
			t.DoDogTrick(1);
			Assert.Equal(2, dog.GetInteger("trick"));
			t.ThrowTreat();
			Loop.RunSeconds(3.25f);
			Assert.True(Logged("On Pinnacle"));
			Assert.Equal(3f, t.treat.position.y, 2);
			Loop.RunSeconds(3.1f);
			Assert.Equal(new Vector3(0, 0, 2), t.treat.position);
			Assert.True(Logged("DroppedTreat"));
			Assert.Equal(-1, dog.GetInteger("trick"));
			Loop.RunSeconds(7.6f);
			Assert.Equal(2, dog.GetInteger("excite"));

			t.ThrowTreat();
			Loop.RunSeconds(1f);
			t.CatchTreat();
			t.treat.GetComponent<DoggyTreat>().CaughtTreat();
			Assert.False(HOTween.IsTweening("ThrowTreat"));
			Assert.False(t.treat.gameObject.activeSelf);
			Loop.RunSeconds(2.1f);
			Assert.True(Logged("ran endThrowCutscene"));
			Assert.Equal(1, jalmera.GetInteger("excite"));
		}

	}
}
