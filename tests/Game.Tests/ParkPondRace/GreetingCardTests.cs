/*
 * Tests the greeting card wall. The manager places a copy of the card prefab under each slot,
 * assigns the lines of its text asset as messages in slot order, and logs a warning for lines left
 * without a card. The test then uses the first card's hotspot and follows the card as it is
 * parented to the main camera, zoomed in front of it and woken. An InteractionA press returns it
 * to its slot with hotspots enabled again.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.ParkPondRace
{
	public class GreetingCardTests : ParkScene
	{
		[Fact]
		public void WallGetsACardPerSlotWithMessagesAndTheHotspotOpensThenClosesOnAPress()
		{
			GameObject engine = new GameObject("GameEngine") { tag = "GameEngine" };
			AC.PlayerInput input = engine.AddComponent<AC.PlayerInput>();
			AC.PlayerInteraction interaction = engine.AddComponent<AC.PlayerInteraction>();
			MainCamera(new Vector3(0, 1, -2)).gameObject.AddComponent<AC.MainCamera>();
			// The cursor list holds only the Eye icon with id 4, which the card's hotspot is
			// expected to use.
			AC.KickStarter.cursorManager.cursorIcons.Clear();
			AC.KickStarter.cursorManager.cursorIcons.Add(new AC.CursorIcon { label = "Eye", id = 4 });
			GameObject shelf = Off("Prefabs");
			GameObject card = Off("Card", shelf.transform);
			GreetingCard gc = card.AddComponent<GreetingCard>();
			gc.front = Add<Transform>("Front", card.transform);
			gc.frontRenderer = gc.front.gameObject.AddComponent<MeshRenderer>();
			gc.front.gameObject.AddComponent<MeshFilter>();
			gc.backRenderer = Add<MeshRenderer>("Back", card.transform);
			gc.backRenderer.gameObject.AddComponent<MeshFilter>();
			gc.text = Add<TMPro.TextMeshPro>("Text", card.transform);
			gc.cardFronts = new[] { new Mesh() };
			gc.cardBacks = new[] { new Mesh() };
			gc.pickupDuration = 0.5f; gc.openDuration = 0.5f; gc.zoomDuration = 0.6f;
			card.SetActive(true);
			GameObject wall = Off("Wall");
			GreetingCardManager manager = wall.AddComponent<GreetingCardManager>();
			manager.greetingCardPrefab = card;
			// Three lines for two slots, so one message has no card and the manager logs the
			// warning checked below.
			manager.textAsset = new TextAsset("Get well\nWe pray\nHugs");
			Transform slots = Add<Transform>("Slots", wall.transform);
			for (int i = 0; i < 2; i++)
			{
				Transform slot = Add<MeshRenderer>("Slot" + i, slots).transform;
				slot.gameObject.AddComponent<MeshFilter>();
				slot.localPosition = new Vector3(i, 0, 0);
			}
			// Two frames are run after activation so the cards are in place before the asserts.
			wall.AddComponent<ParentObject>().child = slots;
			wall.SetActive(true);
			Loop.Run(2);
			Transform s0 = slots.GetChild(0);
			// Each slot's own MeshRenderer is expected to be removed once its card is placed.
			Assert.Null(s0.GetComponent<MeshRenderer>());
			GreetingCard c0 = s0.GetComponentInChildren<GreetingCard>();
			Assert.Equal("Get well", c0.message);
			Assert.Equal("We pray", slots.GetChild(1).GetComponentInChildren<GreetingCard>().message);
			Assert.True(Logged("Warning: Missing Cards for 1 messgs"));
			AC.Hotspot hotspot = c0.hotspot;
			Assert.Equal(4, hotspot.useButtons[0].iconID);
			Vector3 home = c0.transform.position;
			hotspot.useButtons[0].interaction.Interact();
			Loop.Run(1);
			// While the card is open, hotspots are off and the card is a child of the main camera.
			// After 0.55 seconds it sits 0.4 in front of the camera.
			Assert.False(interaction.shouldUseHotspots);
			Assert.Same(Camera.main.transform, c0.transform.parent);
			Loop.RunSeconds(0.55f);
			Assert.True(Vector3.Distance(new Vector3(0, 0, 0.4f), c0.transform.localPosition) < 0.001f);
			Loop.RunSeconds(1.2f);
			// Once the zoom ends, the message text turns black and "WakingUpCard" is logged.
			Assert.True(c0.text.color == Color.black && Logged("WakingUpCard"));
			// The button is held for two frames and released. The card is then expected back at
			// its home position under the slot within 1.8 seconds.
			Input.SetButton("InteractionA", true);
			Loop.Run(2);
			Input.SetButton("InteractionA", false);
			Loop.RunSeconds(1.8f);
			Assert.Same(s0, c0.transform.parent);
			Assert.True(Vector3.Distance(home, c0.transform.position) < 0.001f);
			Assert.True(interaction.shouldUseHotspots);
		}
	}
}
