// Stand-in for Adventure Creator's Hotspot, Button, PlayerAction, Highlight, Marker, ConstantID and Serializer.
using System.Collections.Generic;
using UnityEngine;

namespace AC
{
	public enum PlayerAction { DoNothing, TurnToFace, WalkTo, WalkToMarker, FakeWalkToMarker }

	[System.Serializable]
	public class Button
	{
		public Interaction interaction;
		public ActionListAsset assetFile;
		public bool isDisabled;
		public int iconID = -1;
		public PlayerAction playerAction = PlayerAction.DoNothing;
	}

	// A hotspot is on while its object is on the settings' hotspot layer, off on the deactivated layer.
	public class Hotspot : MonoBehaviour
	{
		public string hotspotName = "";
		public Marker walkToMarker;
		public Highlight highlight;
		public bool provideUseInteraction;
		public Button useButton = new Button ();
		public List<Button> useButtons = new List<Button> ();
		public bool isLocked;
		public bool viewBlocked;

		public int hotspotLayer
		{
			get { return LayerMask.NameToLayer (KickStarter.settingsManager.hotspotLayer); }
		}

		public void TurnOn ()
		{
			gameObject.layer = hotspotLayer;
		}

		public void TurnOff ()
		{
			gameObject.layer = LayerMask.NameToLayer (KickStarter.settingsManager.deactivatedLayer);
		}

		public bool IsOn ()
		{
			return gameObject.layer == hotspotLayer;
		}

		public int FindFirstEnabledInteraction ()
		{
			for (int i = 0; useButtons != null && i < useButtons.Count; i++)
			{
				if (useButtons[i] != null && !useButtons[i].isDisabled) return i;
			}
			return 0;
		}

		// The button a click uses: the first enabled of the list, else the single use button.
		public Button GetUseButton ()
		{
			if (provideUseInteraction && useButtons != null && useButtons.Count > 0)
			{
				Button b = useButtons[FindFirstEnabledInteraction ()];
				if (b != null && !b.isDisabled) return b;
			}
			return (useButton != null && !useButton.isDisabled) ? useButton : null;
		}
	}

	/// <summary>
	/// In this stub, HighlightOn and HighlightOff only set isOn. Adventure Creator's Highlight also
	/// changes the brightness of the object's materials.
	/// </summary>
	public class Highlight : MonoBehaviour
	{
		public bool isOn;

		public void HighlightOn ()
		{
			isOn = true;
		}

		public void HighlightOff ()
		{
			isOn = false;
		}
	}

	public class Marker : MonoBehaviour {}

	public class ConstantID : MonoBehaviour
	{
		public int constantID;
	}

	public static class Serializer
	{
		public static T returnComponent<T> (int constantID) where T : Component
		{
			if (constantID == 0) return null;
			foreach (ConstantID c in Object.FindObjectsOfType<ConstantID> ())
			{
				if (c.constantID == constantID)
				{
					T t = c.GetComponent<T> ();
					if (t != null) return t;
				}
			}
			return null;
		}
	}
}
