/*
 * Tests the tag system and the text and fade effects around it. Covered are TagMonitor's shared
 * tag set, TagActivator and TagActivatorTagToggle, TagMessageListener, TappedContainer, the
 * Visibility probe, PoemPhrase lines, TitleCard and the two fade components. The constructor puts
 * a TagMonitor in every test's scene, so the static TagMonitor calls have an instance. Chest,
 * Line, Poem, Text and Card build fixtures, and tests drive time with Loop.Run and
 * Loop.RunSeconds.
 */
using System;
using Holoville.HOTween;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests.HintsHotspotsTags
{
	public class TagTests : HintScene
	{
		public TagTests() { Make<TagMonitor>("Tags"); }

		/// <summary>
		/// Both clips last one second and play only when the container asks, since
		/// playAutomatically is off.
		/// </summary>
		static TappedContainer Chest(string name, out Animation anim)
		{
			GameObject go = new GameObject(name);
			anim = go.AddComponent<Animation>();
			anim.playAutomatically = false;
			anim.AddClip(Clip("Open", 1f), "Open");
			anim.AddClip(Clip("Close", 1f), "Close");
			TappedContainer c = go.AddComponent<TappedContainer>();
			c.myAnimation = anim;
			c.openAnimationName = "Open";
			c.closeAnimationName = "Close";
			return c;
		}

		[Fact]
		public void TagActivatorSendsValidThenInvalidOnChangesOnly()
		{
			Animation anim;
			TappedContainer c = Chest("Lamp", out anim);
			c.openContainerMessage = "OnTagActivated";
			c.closeContainerMessage = "OnTagDeactivated";
			c.openTag = "LampOn";
			TagActivator act = c.gameObject.AddComponent<TagActivator>();
			act.includeTags = new[] { "Power" };
			act.excludeTags = new[] { "Broken" };
			Loop.Run(2);
			Assert.False(c.wasOpen);
			// Adding a tag that is already active keeps a single entry but still raises
			// tagsChanged at once. The activator reacts on the next frame, opening the container
			// and setting its openTag, and the excluded Broken tag makes it invalid again on the
			// frame after.
			TagMonitor.AddTag("Power");
			TagMonitor.AddTag("Power");
			Assert.Single(TagMonitor.Instance.activeTags, "Power");
			Assert.True(TagMonitor.tagsChanged);
			Loop.Run(1);
			Assert.True(TagMonitor.IsTagActive("LampOn"));
			TagMonitor.AddTag("Broken");
			Loop.Run(1);
			Assert.False(TagMonitor.IsTagActive("LampOn"));
			Assert.True(TagMonitor.IsValid(null, null));
		}

		[Fact]
		public void SecondMonitorIsRefused()
		{
			TagMonitor first = TagMonitor.Instance;
			// A second TagMonitor may throw or only log; either way its message ends up in Logs,
			// and the first instance stays the shared one.
			try { Make<TagMonitor>("Second"); } catch (MissingFieldException e) { Logs.Add(e.Message); }
			Assert.Contains(Logs, l => l.Contains("Only one TagMonitor Allowed in Scene"));
			Assert.Same(first, TagMonitor.Instance);
		}

		[Fact]
		public void TagToggleFollowsHumanTriggersAfterFirstUpdateAndTaps()
		{
			TagActivatorTagToggle tt = Build<TagActivatorTagToggle>("Zone", t => { t.mode = TagActivatorMode.Triggers; t.toggleTag = "InZone"; t.triggerEnterMessage = "Other"; });
			Collider kid = Box("Kid", Vector3.zero).GetComponent<Collider>();
			kid.gameObject.tag = "Human";
			Collider dog = Box("Dog", Vector3.zero).GetComponent<Collider>();
			// A trigger before the first frame is ignored, and the dog has no Human tag so it is
			// ignored too. After that, entering and leaving set and clear the tag, and in Tap mode
			// each tap flips it.
			tt.SendMessage("OnTriggerEnter", kid);
			Assert.False(TagMonitor.IsTagActive("InZone"));
			Loop.Run(1);
			tt.SendMessage("OnTriggerEnter", dog);
			Assert.False(TagMonitor.IsTagActive("InZone"));
			tt.SendMessage("OnTriggerEnter", kid);
			Assert.True(TagMonitor.IsTagActive("InZone"));
			tt.SendMessage("OnTriggerExit", kid);
			Assert.False(TagMonitor.IsTagActive("InZone"));
			tt.mode = TagActivatorMode.Tap;
			Loop.Run(1);
			tt.Tapped(new RaycastHit());
			Assert.True(TagMonitor.IsTagActive("InZone"));
			tt.Tapped(new RaycastHit());
			Assert.False(TagMonitor.IsTagActive("InZone"));
		}

		[Fact]
		public void VisibilityModeTagsObjectsOnScreen()
		{
			Cam();
			TagActivatorTagToggle tt = Build<TagActivatorTagToggle>("Star", t => { t.mode = TagActivatorMode.Visibility; t.toggleTag = "StarSeen"; });
			tt.transform.position = new Vector3(0f, 0f, 5f);
			Loop.Run(1);
			Assert.True(TagMonitor.IsTagActive("StarSeen"));
			// A Wall-layer box between camera and star hides it, and moving the star to z -5 keeps
			// it unseen.
			Box("Wall", new Vector3(0f, 0f, 3f)).layer = LayerMask.NameToLayer("Wall");
			Box("Back Wall", new Vector3(0f, 0f, 8f)).layer = LayerMask.NameToLayer("Wall");
			Loop.Run(1);
			Assert.False(TagMonitor.IsTagActive("StarSeen"));
			tt.transform.position = new Vector3(0f, 0f, -5f);
			Loop.Run(1);
			Assert.False(TagMonitor.IsTagActive("StarSeen"));
		}

		[Fact]
		public void ListenerActsOnTheTagMessageItHears()
		{
			TagMessageListener add = Build<TagMessageListener>("Listener", l => { l.action = AddRemove.AddTag; l.tag = "Heard"; });
			Animation anim;
			TappedContainer chest = Chest("Chest", out anim);
			// Knocker answers the Custom message whose text is Knock by sending ContainerOpen to
			// the chest, and Hider disables its own object on Knock. OnTagActivated reaches only
			// the first listener, so the chest stays shut until Knock is sent.
			Build<TagMessageListener>("Knocker", l => { l.action = AddRemove.SendTagMessage; l.onMessage = "Custom"; l.customMessage = "Knock"; l.broadcastTarget = chest.gameObject; l.broadcastMessage = "ContainerOpen"; });
			TagMessageListener off = Build<TagMessageListener>("Hider", l => { l.action = AddRemove.DisableGameObject; l.onMessage = "Knock"; });
			TagMonitor.SendTagMessage("OnTagActivated");
			Assert.True(TagMonitor.IsTagActive("Heard"));
			Assert.Contains("Listener adding: Heard tag", Logs);
			Assert.False(chest.wasOpen);
			TagMonitor.SendTagMessage("Knock");
			Assert.True(chest.wasOpen);
			Assert.False(off.gameObject.activeSelf);
		}

		[Fact]
		public void ContainerPlaysClipsAndKeepsItsOpenTag()
		{
			Animation anim;
			TappedContainer c = Chest("Chest", out anim);
			TagActivator act = c.gameObject.AddComponent<TagActivator>();
			act.includeTags = new[] { "Key" };
			act.validMessage = "ContainerOpen";
			act.invalidMessage = "ContainerClose";
			TagMonitor.AddTag("Key");
			Loop.Run(1);
			Assert.True(c.wasOpen && anim.IsPlaying("Open"));
			Assert.True(TagMonitor.IsTagActive("ContainerOpened"));
			TagMonitor.RemoveTag("Key");
			Loop.Run(1);
			Assert.False(c.wasOpen || TagMonitor.IsTagActive("ContainerOpened"));
			Assert.True(anim.IsPlaying("Close"));
			// With no open clip name, Toggle still opens and sets ContainerOpened but starts no
			// clip, so the earlier Close clip is still the one playing.
			c.openAnimationName = string.Empty;
			c.Toggle();
			Assert.True(c.wasOpen && TagMonitor.IsTagActive("ContainerOpened"));
			Assert.True(anim.IsPlaying("Close"));
		}

		[Fact]
		public void VisibilityProbeSeesPastZonesButNotWalls()
		{
			Cam();
			Visibility v = Make<Visibility>("Ball");
			v.transform.position = new Vector3(0f, 0f, 5f);
			Loop.Run(1);
			Assert.True(v.isVisible);
			GameObject wall = Box("Wall", new Vector3(0f, 0f, 3f));
			wall.layer = LayerMask.NameToLayer("Wall");
			Loop.Run(1);
			Assert.False(v.isVisible);
			// The back wall at z 8 lies beyond the ball and does not change the result. The front
			// wall hides the ball until it is tagged Zone, after which the probe sees through it.
			Box("Back Wall", new Vector3(0f, 0f, 8f)).layer = LayerMask.NameToLayer("Wall");
			Loop.Run(1);
			Assert.False(v.isVisible);
			wall.tag = "Zone";
			Loop.Run(1);
			Assert.True(v.isVisible);
			v.transform.position = new Vector3(0f, 0f, -5f);
			Loop.Run(1);
			Assert.False(v.isVisible);
		}

		static PoemPhrase Line(string name, Transform parent, string text, Action<PoemPhrase> set)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			go.AddComponent<MeshRenderer>();
			go.AddComponent<TextMesh>().text = text;
			PoemPhrase p = go.AddComponent<PoemPhrase>();
			set(p);
			return p;
		}

		static PoemPhrase Poem(AudioTime type, out PoemPhrase l1, out PoemPhrase l2)
		{
			GameObject root = new GameObject("Poem");
			root.transform.SetParent(new GameObject("Poems").transform, false);
			root.SetActive(false);
			root.AddComponent<AudioSource>();
			root.AddComponent<MeshRenderer>();
			root.AddComponent<TextMesh>().text = "aa bbbb cccc dd";
			PoemPhrase p = root.AddComponent<PoemPhrase>();
			p.type = type;
			p.maxLineChars = 10;
			p.hideAfterClip = true;
			// 44100 mono samples at 44100 Hz make a one-second clip; the 22050-sample clips
			// elsewhere last half a second.
			p.audio = AudioClip.Create("v0", 44100, 1, 44100, false);
			p.audioDelay = 0.5f;
			p.textDelay = 0.5f;
			l1 = Line("Line01", root.transform, "one", x => { x.type = type; x.audio = AudioClip.Create("v1", 44100, 1, 44100, false); x.textDelay = 1f; x.duration = 2f; });
			l2 = Line("Line02", root.transform, "two", x => { x.type = type; x.textDelay = 2f; });
			root.SetActive(true);
			return p;
		}

		[Fact]
		public void TimerPoemShowsEachLineOnItsOwnClock()
		{
			PoemPhrase l1, l2;
			PoemPhrase p = Poem(AudioTime.Timer, out l1, out l2);
			p.textDelay = 0f;
			Loop.Run(1);
			// With maxLineChars 10 the break comes after the word that takes the line past 10
			// characters. "aa bbbb cccc" is 12 long, and the space before "dd" stays at the start
			// of the second line. The child lines are linked in order, and each points back to the
			// poem.
			Assert.Equal("aa bbbb cccc\n dd", p.GetComponent<TextMesh>().text);
			Assert.Same(l2, l1.nextLine);
			Assert.Same(p, l2.parentPoemPhrase);
			p.SendMessage("OnTagMessage", "OnTagActivated");
			// In Timer mode activation starts every line at once, each on its own textDelay. The
			// poem shows on the next frame, Line01 shows after 1 s and hides after its 2 s
			// duration at 3 s, and Line02 shows after 2 s.
			Assert.True(TagMonitor.IsTagActive("PoemPhrasePlaying"));
			Assert.Contains("Activated: Line02", Logs);
			Loop.Run(1);
			Assert.True(p.GetComponent<Renderer>().enabled);
			Assert.False(l1.GetComponent<Renderer>().enabled);
			Loop.RunSeconds(1.05f);
			Assert.True(l1.GetComponent<Renderer>().enabled);
			Assert.False(l2.GetComponent<Renderer>().enabled);
			Loop.RunSeconds(1f);
			Assert.True(l2.GetComponent<Renderer>().enabled);
			Loop.RunSeconds(1f);
			Assert.False(l1.GetComponent<Renderer>().enabled || l1.isActive);
			Assert.Contains("Deactivated: Line01", Logs);
		}

		[Fact]
		public void StringPoemVoicesLinesInTurnThenEnds()
		{
			PoemPhrase l1, l2;
			PoemPhrase p = Poem(AudioTime.String, out l1, out l2);
			l1.textDelay = 0f;
			l2.audio = AudioClip.Create("v2", 22050, 1, 44100, false);
			l2.textDelay = 0f;
			Loop.Run(1);
			AudioSource src = p.GetComponent<AudioSource>();
			p.SendMessage("OnTagMessage", "OnTagActivated");
			// String mode trace: v0 starts after the 0.5 s audioDelay and its text shows 0.5 s
			// later, about 1 s in. When v0 ends at 1.5 s the poem text hides (hideAfterClip), and
			// by 1.6 s Line01 is voiced with v1 and shown. Line02 is activated only after 2.2 s,
			// and by 3.2 s its half-second clip has ended the poem, clearing PoemPhrasePlaying.
			Loop.RunSeconds(0.7f);
			Assert.True(src.isPlaying);
			Assert.Equal("v0", src.clip.name);
			Assert.False(p.GetComponent<Renderer>().enabled);
			Loop.RunSeconds(0.5f);
			Assert.True(p.GetComponent<Renderer>().enabled);
			Loop.RunSeconds(0.4f);
			Assert.False(p.GetComponent<Renderer>().enabled);
			Assert.Contains("Activate Next Line Line01", Logs);
			Assert.Equal("v1", src.clip.name);
			Assert.True(l1.GetComponent<Renderer>().enabled);
			Loop.RunSeconds(0.6f);
			Assert.True(TagMonitor.IsTagActive("PoemPhrasePlaying"));
			Assert.DoesNotContain("Activate Next Line Line02", Logs);
			Loop.RunSeconds(1f);
			Assert.Contains("Activate Next Line Line02", Logs);
			Assert.False(TagMonitor.IsTagActive("PoemPhrasePlaying"));
			Assert.False(src.isPlaying);
		}

		[Fact]
		public void DeactivatedPoemResumesAtTheSavedLine()
		{
			PoemPhrase l1, l2;
			PoemPhrase p = Poem(AudioTime.String, out l1, out l2);
			l1.textDelay = 0f;
			Loop.Run(1);
			p.SendMessage("OnTagMessage", "OnTagActivated");
			Loop.RunSeconds(1.7f);
			Assert.True(l1.GetComponent<Renderer>().enabled);
			p.SendMessage("OnTagMessage", "OnTagDeactivated");
			// Deactivating mid-line pauses at Line01. Reactivating resumes there, with its clip
			// and text, rather than at the poem's own first clip.
			Assert.Contains("Pause: " + l1, Logs);
			Assert.False(l1.GetComponent<Renderer>().enabled || p.isActive);
			p.SendMessage("OnTagMessage", "OnTagActivated");
			Assert.True(l1.GetComponent<Renderer>().enabled);
			Assert.False(p.GetComponent<Renderer>().enabled);
			Assert.Equal("v1", p.GetComponent<AudioSource>().clip.name);
			Loop.Run(2);
			Assert.True(p.GetComponent<AudioSource>().isPlaying);
			l2.audio = AudioClip.Create("v2", 22050, 1, 44100, false);
			Loop.RunSeconds(2f);
			// By now v1 and Line02's half-second clip have both finished, so reactivation starts
			// again from v0. Its text shows after the 0.5 s + 0.5 s delays.
			p.SendMessage("OnTagMessage", "OnTagDeactivated");
			p.SendMessage("OnTagMessage", "OnTagActivated");
			Assert.Equal("v0", p.GetComponent<AudioSource>().clip.name);
			Loop.RunSeconds(1.05f);
			Assert.True(p.GetComponent<Renderer>().enabled);
		}

		static TextMeshProUGUI Text(string name) { return new GameObject(name).AddComponent<TextMeshProUGUI>(); }

		static TitleCard Card()
		{
			return Build<TitleCard>("Title", t =>
			{
				t.backgroundImage = new GameObject("Black").AddComponent<Image>();
				t.textTitle = Text("Title"); t.textHeading = Text("Heading"); t.textDemo = Text("Demo");
				t.textInstructions = Text("Instr"); t.textEnd = Text("End"); t.textExit = Text("Exit"); t.textMasterTitle = Text("Master");
				t.afterBlackText = "Later";
			});
		}

		[Fact]
		public void TitleCardFadesInThenInteractFadesItAway()
		{
			TitleCard t = Card();
			Assert.Equal(Color.clear, t.textTitle.color);
			t.TurnOn();
			Assert.Equal(Color.black, t.backgroundImage.color);
			// Expected timings: within 2.1 s of TurnOn the title is white and the heading at half
			// alpha, and 1.5 s later the instructions are nearly opaque. After Interact the
			// instructions fade first, then the black background, then the title, and finally the
			// objects are deactivated.
			Loop.RunSeconds(2.1f);
			Near(Color.white, t.textTitle.color);
			Assert.Equal(0.5f, t.textHeading.color.a, 3);
			Assert.True(t.textDemo.gameObject.activeSelf);
			Loop.RunSeconds(1.5f);
			Assert.True(t.textInstructions.color.a > 0.8f);
			t.Interact();
			Loop.RunSeconds(1.1f);
			Near(Color.clear, t.textInstructions.color);
			Loop.RunSeconds(3.1f);
			Near(Color.clear, t.backgroundImage.color);
			Assert.True(t.textTitle.gameObject.activeSelf);
			Loop.RunSeconds(4.1f);
			Near(Color.clear, t.textTitle.color);
			Assert.False(t.textTitle.gameObject.activeSelf || t.backgroundImage.gameObject.activeSelf);
		}

		[Fact]
		public void ShowBlackSwapsTitleAndEndCardPulsesExit()
		{
			TitleCard t = Card();
			t.isDemo = false;
			t.TurnOn();
			Assert.False(t.textHeading.gameObject.activeSelf);
			Loop.RunSeconds(2.1f);
			// ShowBlack replaces the title text with afterBlackText within about 3 s and later
			// deactivates the title. TurnOff with isDemo set shows the end card, with End at half
			// alpha and Exit rising past 0.8.
			t.ShowBlack();
			Loop.RunSeconds(3.1f);
			Assert.Equal("Later", t.textTitle.text);
			Loop.RunSeconds(8.1f);
			Assert.False(t.textTitle.gameObject.activeSelf);
			t.isDemo = true;
			t.TurnOff();
			Loop.RunSeconds(6.1f);
			Near(Color.white, t.textTitle.color);
			Assert.Equal(0.5f, t.textEnd.color.a, 3);
			Loop.RunSeconds(1.5f);
			Assert.True(t.textExit.color.a > 0.8f);
			t.MasterFadeIn();
			Loop.RunSeconds(3.1f);
			Near(Color.white, t.textMasterTitle.color);
		}

		[Fact]
		public void FadeGUITextureFadesOutAndTextFadesIn()
		{
			GUITexture g = Make<GUITexture>("Flare");
			FadeGUITexture f = g.gameObject.AddComponent<FadeGUITexture>();
			f.fadeTime = 2f;
			Loop.Run(1);
			f.FadeOut();
			Loop.RunSeconds(1f);
			// Half-way through the 2 s fade the alpha is about 0.25, both fading the GUITexture
			// out and fading the TextMesh in from clear. This fits a linear fade between 0 and
			// 0.5.
			Assert.InRange(g.color.a, 0.23f, 0.27f);
			Loop.RunSeconds(1.2f);
			Assert.False(f.isFading);
			GameObject words = new GameObject("Words");
			words.AddComponent<MeshRenderer>();
			TextMesh tm = words.AddComponent<TextMesh>();
			tm.color = Color.clear;
			FadeGUITexture ft = words.AddComponent<FadeGUITexture>();
			ft.fadeTime = 2f;
			ft.FadeIn();
			Loop.RunSeconds(1f);
			Assert.InRange(tm.color.a, 0.23f, 0.27f);
			Loop.RunSeconds(1.2f);
			Assert.False(ft.isFading);
			Assert.True(tm.color.a >= 0.5f);
		}

		[Fact]
		public void FadeToBlackWaitsThenRaisesAlpha()
		{
			FadeToBlack f = Build<FadeToBlack>("Black", x => { x.gameObject.AddComponent<GUITexture>(); x.waitTime = 0.5f; x.seconds = 2f; });
			GUITexture g = f.GetComponent<GUITexture>();
			Assert.False(g.enabled);
			// Nothing shows during the 0.5 s waitTime; after it the GUITexture is enabled and its
			// alpha rises over the given seconds.
			f.FadeOut();
			Loop.RunSeconds(0.4f);
			Assert.False(g.enabled);
			Loop.RunSeconds(1.1f);
			Assert.True(g.enabled);
			Assert.Equal(0.3f, g.color.a, 1);
			Assert.Equal(0.5f, g.color.r);
		}

		[Fact]
		public void FadeToBlackWithoutGUITextureMethodDrawsInOnGUI()
		{
			GUI.color = Color.white;
			FadeToBlack f = Build<FadeToBlack>("Black", x => { x.gameObject.AddComponent<GUITexture>().texture = Tex("black"); x.shouldUseGUITextureMethod = false; x.seconds = 1f; });
			f.FadeOut();
			Loop.RunSeconds(1f);
			// With shouldUseGUITextureMethod off, the fade is drawn from OnGUI at depth -10000
			// through GUI.color, and the GUITexture stays disabled.
			Assert.Equal(-10000, GUI.depth);
			Assert.Equal(0.6f, GUI.color.a, 1);
			Assert.False(f.GetComponent<GUITexture>().enabled);
		}
	}
}
