/*
 * Checks subtitle timing. Handle builds a subtitle handle with two timed lines under it and
 * activates it once the fields are set. The tests drive playback through an AudioSource, through
 * PlayNoSource's internal clock, or through DialogueTextManager matching clip names. Line
 * visibility and the DialogueTextEvent and DialogueTextCompleteEvent broadcasts are checked
 * against elapsed time. The last test hides outer subtitles while an inner voice source plays.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests.Audio
{
	public class DialogueTests : AudioScene
	{
		DialogueTextCreatorHandle Handle(string clip, AudioSource source, out GameObject[] lines)
		{
			GameObject go = Off("Subtitles " + clip);
			DialogueTextCreatorHandle h = go.AddComponent<DialogueTextCreatorHandle>();
			h.clipName = clip;
			h.source = source;
			// An empty sources array leaves the single source field as the only playback
			// reference.
			h.sources = new AudioSource[0];
			lines = new GameObject[2];
			for (int i = 0; i < 2; i++)
			{
				lines[i] = new GameObject("Line" + i);
				lines[i].transform.SetParent(go.transform, false);
				DialogueTextCreatorLine l = lines[i].AddComponent<DialogueTextCreatorLine>();
				l.startTime = 0.1f + 0.4f * i;
				l.endTime = 0.4f + 0.5f * i;
				h.lines.Add(l);
			}
			go.SetActive(true);
			return h;
		}

		[Fact]
		public void SubtitleLinesFollowThePlaybackTime()
		{
			List<DialogueTextEvent> shown = new List<DialogueTextEvent>();
			List<DialogueTextCompleteEvent> done = new List<DialogueTextCompleteEvent>();
			// Listeners are removed at the end, because the event hub is shared by every test.
			Events.instance.AddListener<DialogueTextEvent>(shown.Add);
			Events.instance.AddListener<DialogueTextCompleteEvent>(done.Add);
			AudioSource vo = Source("VO", "poem", false);
			GameObject[] lines;
			Handle("poem", vo, out lines);
			Loop.Run(1);
			Assert.False(lines[0].activeSelf);
			vo.Play();
			Loop.RunSeconds(0.25f);
			Assert.True(lines[0].activeSelf);
			Assert.False(lines[1].activeSelf);
			Loop.RunSeconds(0.4f);
			Assert.False(lines[0].activeSelf);
			Assert.True(lines[1].activeSelf);
			Assert.Equal(new[] { 0, 1 }, shown.ConvertAll(e => e.line).ToArray());
			// With two lines the test expects totalLines to be 1.
			Assert.Equal(1, shown[1].totalLines);
			Loop.RunSeconds(0.5f);
			Assert.False(lines[1].activeSelf);
			Assert.NotEmpty(done);
			Assert.All(done, e => Assert.Equal("poem", e.clipName));
			vo.Play();
			Loop.RunSeconds(0.25f);
			Assert.Equal(3, shown.Count);
			Events.instance.RemoveListener<DialogueTextEvent>(shown.Add);
			Events.instance.RemoveListener<DialogueTextCompleteEvent>(done.Add);
		}

		[Fact]
		public void PlayNoSourceRunsOnItsOwnClock_ManagerActivatesByClipName()
		{
			Cam(Vector3.zero);
			List<DialogueTextCompleteEvent> done = new List<DialogueTextCompleteEvent>();
			Events.instance.AddListener<DialogueTextCompleteEvent>(done.Add);
			GameObject[] lines;
			DialogueTextCreatorHandle h = Handle("letter", null, out lines);
			h.PlayNoSource();
			Loop.RunSeconds(0.6f);
			Assert.True(lines[1].activeSelf);
			Loop.RunSeconds(0.5f);
			Assert.False(lines[1].activeSelf);
			Loop.RunSeconds(1f);
			Assert.Single(done);
			// A second call restarts the clock and adds exactly one more completion event.
			h.PlayNoSource();
			Loop.RunSeconds(2f);
			Assert.Equal(2, done.Count);
			Events.instance.RemoveListener<DialogueTextCompleteEvent>(done.Add);

			ManagedSound narrator = Sound("narrator");
			narrator.audioClipNames.Add("poem");
			narrator.gameObject.AddComponent<DialogueTextManager>();
			GameObject[] poemLines;
			DialogueTextCreatorHandle reprise = Handle("poem", narrator.source, out _);
			reprise.clipWatchName = "poem";
			// Both handles watch "poem" and stay inactive until the manager sees that clip name
			// played.
			DialogueTextCreatorHandle poem = Handle("poem", narrator.source, out poemLines);
			poem.clipWatchName = "poem";
			Loop.Run(2);
			Assert.False(poem.gameObject.activeSelf);
			Assert.False(reprise.gameObject.activeSelf);
			// Activation happens inside PlayByClipName, so the check can follow at once without
			// stepping a frame.
			narrator.PlayByClipName("poem");
			Assert.True(poem.gameObject.activeSelf);
		}

		[Fact]
		public void OuterSubtitlesHideWhileTheInnerVoicePlays()
		{
			AudioSource inner = Source("Inner", "thought", false);
			HideOuterDialogueSubtitlesIfInner hide = new GameObject("Outer").AddComponent<HideOuterDialogueSubtitlesIfInner>();
			GameObject line = new GameObject("OuterLine");
			line.transform.SetParent(hide.transform, false);
			hide.innerSources = new[] { inner };
			inner.Play();
			// While the inner clip plays, the outer line object is expected to stay hidden.
			Loop.Run(2);
			Assert.False(line.activeSelf);
			Loop.RunSeconds(1.5f);
			Assert.False(line.activeSelf);
			// The line returns between about 1.5 and 2.1 seconds after the clip started, and state
			// then reads true.
			Loop.RunSeconds(0.6f);
			Assert.True(line.activeSelf && hide.state);
			inner.Play();
			Loop.RunSeconds(1.1f);
			// TurnOnImmediately is called mid-playback. The clip is then restarted, and the line
			// is expected visible 2.2 seconds later.
			hide.TurnOnImmediately();
			inner.Play();
			Loop.RunSeconds(2.2f);
			Assert.True(line.activeSelf);
		}
	}
}
