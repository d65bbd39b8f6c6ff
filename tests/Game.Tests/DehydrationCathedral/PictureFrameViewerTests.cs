/*
 * Runs PictureFrameViewer through a wall of two framed pictures. A first use swaps both hotspots'
 * cursors, a second use zooms the player in, a cursor push moves to the neighbour, and a third use
 * drops the player off and restores physics, icons and materials. The second test repeats the
 * cycle with deactivateGroupOnDropOff off and the player inside the group's trigger, and expects
 * the group to stay ACTIVE. Wall builds the scene inactive so that each viewer wakes with its
 * fields already set, and Use fires the ViewPainting message through an AC interaction.
 */
using System.Collections.Generic;
using AC;
using UnityEngine;
using Xunit;

namespace Game.Tests.DehydrationCathedral
{
	public class PictureFrameViewerTests : DehydrationScene
	{
		Material original;

		// Two framed pictures side by side on a wall facing −x; each a Hotspot with a viewer child and a walk-to marker.
		PictureFrameViewer[] Wall(bool deactivateOnDropOff)
		{
			// isTransitioning is static, so a transition left over from an earlier test is cleared
			// here before it can block this one.
			PictureFrameViewer.isTransitioning = false;
			// Icon IDs 2 and 5 are the values the asserts later read back off the use buttons: 2
			// before viewing and 5 once a picture is selected.
			AdvGame.GetReferences().cursorManager.cursorIcons = new List<CursorIcon> { new CursorIcon { id = 2, label = "hand" }, new CursorIcon { id = 5, label = "eye" } };
			original = new Material(Shader.Find("Picture"));
			// The zoom is expected to carry this 0.4 onto the renderer's own material copy, which
			// the assert after the second use checks.
			original.SetFloat("_LightMapLerp", 0.4f);
			GameObject wall = new GameObject("Wall");
			wall.SetActive(false);
			PictureFrameViewer[] v = new PictureFrameViewer[2];
			for (int i = 0; i < 2; i++)
			{
				Hotspot h = Make<Hotspot>("Picture" + i, wall.transform);
				// Turned -90° about y, each picture faces −x and its local right axis is +z, so
				// Picture1 at z = 2 lies to the right of Picture0.
				h.transform.position = new Vector3(0, 1.5f, 2f * i);
				h.transform.rotation = Quaternion.Euler(0, -90, 0);
				h.useButtons.Add(new AC.Button { iconID = 2 });
				h.walkToMarker = Make<Marker>("Marker" + i, h.transform);
				h.walkToMarker.transform.position = new Vector3(-2, 0.2f, 2f * i);
				v[i] = Make<PictureFrameViewer>("Viewer", h.transform);
				v[i].hotspotView = h;
				v[i].groupId = "Hall";
				v[i].analyticsID = "Picture" + i;
				v[i].zoomedPictureMaterialName = "Pictures/Zoomed" + i;
				v[i].deactivateGroupOnDropOff = deactivateOnDropOff;
				v[i].picture = Make<MeshRenderer>("Canvas", h.transform);
				v[i].picture.sharedMaterial = original;
			}
			wall.SetActive(true);
			return v;
		}

		// The hotspot's use interaction sends ViewPainting to the viewer.
		static void Use(PictureFrameViewer v)
		{
			ActionSendMessage a = ScriptableObject.CreateInstance<ActionSendMessage>();
			a.linkedObject = v.gameObject;
			a.messageToSend = ActionSendMessage.MessageToSend.Custom;
			a.customMessage = "ViewPainting";
			Interaction i = Make<Interaction>("Use");
			i.actions.Add(a);
			i.Interact();
		}

		[Fact]
		public void ViewingZoomsInMovesToTheNeighbourAndDropsOff()
		{
			MakeRig(new Vector3(-3, 0, 0));
			PictureFrameViewer[] v = Wall(true);
			// Nothing in Wall sets the neighbour links, so they are expected to be filled from the
			// positions on wake; with no picture above, hotspotViewUp stays null.
			Assert.Same(v[1].hotspotView, v[0].hotspotViewRight);
			Assert.Same(v[0].hotspotView, v[1].hotspotViewLeft);
			Assert.Null(v[0].hotspotViewUp);
			Assert.Equal(PictureFrameViewer.STATES.INACTIVE, v[0].currentState);

			Use(v[0]);
			Loop.Run(1);
			// The first use only selects: both pictures in the group switch to the eye icon (5),
			// and their walk-to action becomes DoNothing.
			Assert.Equal(new[] { 5, 5 }, new[] { v[0].hotspotView.useButtons[0].iconID, v[1].hotspotView.useButtons[0].iconID });
			Assert.Equal(PlayerAction.DoNothing, v[1].hotspotView.useButtons[0].playerAction);

			Use(v[0]);
			Loop.Run(1);
			Rigidbody rb = player.GetComponent<Rigidbody>();
			// The second use starts the zoom, which makes the player body kinematic and
			// trigger-only and locks free aim.
			Assert.True(rb.isKinematic && player.GetComponent<Collider>().isTrigger && KickStarter.playerInput.freeAimLock);
			Assert.Equal(0.4f, v[0].picture.material.GetFloat("_LightMapLerp"));
			Assert.Contains(Logs, l => l.Contains("Picture0"));
			// camOffset is the body position minus the camera position, so adding it to a camera
			// target gives the body position that puts the camera there. Picture 0 is at (0, 1.5,
			// 0) and faces −x, so the camera is expected 0.5 in front of it, at (-0.5, 1.5, 0).
			Vector3 camOffset = fps.transform.position - fps.fpCam.transform.position;
			Loop.RunSeconds(2.1f);
			Assert.Equal(PictureFrameViewer.STATES.ZOOMED, v[0].currentState);
			Assert.True(Vector3.Distance(new Vector3(-0.5f, 1.5f, 0) + camOffset, player.transform.position) < 0.01f);
			Assert.Equal(1f, v[0].picture.material.GetFloat("_LightMapInfluence"));
			Assert.Equal(1f, v[0].picture.material.GetFloat("_Intensity"));
			// An icon ID of -1 removes the use icon while the picture is zoomed.
			Assert.Equal(-1, v[0].hotspotView.useButtons[0].iconID);

			// Pushing the cursor right for two frames hops to the right neighbour, v[1], which
			// logs its own analytics ID.
			Input.SetAxis("CursorHorizontal", 1f);
			Loop.Run(2);
			Input.SetAxis("CursorHorizontal", 0f);
			Assert.Equal(PictureFrameViewer.STATES.ZOOMED, v[1].currentState);
			Assert.Contains(Logs, l => l.Contains("Picture1"));
			Loop.RunSeconds(1.2f);
			Assert.True(Vector3.Distance(new Vector3(-0.5f, 1.5f, 2f) + camOffset, player.transform.position) < 0.01f);
			// Leaving picture 0 gives its renderer back the shared original material instead of
			// the per-instance copy.
			Assert.Same(original, v[0].picture.sharedMaterial);

			Use(v[1]);
			Loop.RunSeconds(1.05f);
			// The drop-off point is expected at x = -1, one unit closer to the wall than the
			// walk-to marker at x = -2.
			Assert.True(Vector3.Distance(new Vector3(-1f, 0.2f, 2f), player.transform.position) < 0.05f);
			Assert.Equal(new[] { PictureFrameViewer.STATES.INACTIVE, PictureFrameViewer.STATES.INACTIVE }, new[] { v[0].currentState, v[1].currentState });
			Assert.Equal(2, v[1].hotspotView.useButtons[0].iconID);
			Assert.Equal(PlayerAction.WalkToMarker, v[1].hotspotView.useButtons[0].playerAction);
			// Every change made for the zoom is undone: gravity is back on, the collider is solid
			// again and free aim is unlocked.
			Assert.True(!rb.isKinematic && rb.useGravity && !player.GetComponent<Collider>().isTrigger && !KickStarter.playerInput.freeAimLock);
			Assert.Same(original, v[1].picture.sharedMaterial);
		}

		[Fact]
		public void GroupStaysActiveWhenDroppedInsideItsTrigger()
		{
			MakeRig(new Vector3(-3, 0, 0));
			PictureFrameViewer[] v = Wall(false);
			// With deactivateGroupOnDropOff false, the viewers are expected to wake ACTIVE rather
			// than INACTIVE.
			Assert.Equal(PictureFrameViewer.STATES.ACTIVE, v[0].currentState);
			// Sending OnTriggerEnter directly marks the player as inside the group's trigger
			// without any physics contact.
			v[0].SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
			Loop.Run(1);
			Use(v[0]);
			Loop.RunSeconds(2.2f);
			Use(v[0]);
			Loop.RunSeconds(1.2f);
			Assert.Equal(new[] { PictureFrameViewer.STATES.ACTIVE, PictureFrameViewer.STATES.ACTIVE }, new[] { v[0].currentState, v[1].currentState });
			Assert.True(v[0].inTrigger && v[0].hotspotView.IsOn());
		}
	}
}
