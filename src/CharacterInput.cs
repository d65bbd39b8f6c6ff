using System.Collections.Generic;
using UnityEngine;

// Base of the character input sources (player keys or AI): an axis pair and the actions asked for this frame.
// An action held over several UpdateInputs is requested once, on its first frame.
public abstract class CharacterInput : MonoBehaviour
{
	public float x;
	public float y;
	public bool isEnabled = true;
	public HashSet<CharacterAction> actions = new HashSet<CharacterAction>();

	readonly Dictionary<CharacterAction, int> _lastRequestFrame = new Dictionary<CharacterAction, int>();

	public virtual void UpdateInput()
	{
	}

	public void RequestAction(CharacterAction action)
	{
		int frame;
		bool held = _lastRequestFrame.TryGetValue(action, out frame) && frame >= Time.frameCount - 1;
		_lastRequestFrame[action] = Time.frameCount;
		if (held && frame != Time.frameCount)
			actions.Remove(action);
		else
			actions.Add(action);
	}

	public void ClearAction(CharacterAction action)
	{
		_lastRequestFrame.Remove(action);
		actions.Remove(action);
	}

	public bool WasActionRequested(CharacterAction action)
	{
		return actions.Contains(action);
	}

	public void EnableInput()
	{
		isEnabled = true;
	}

	public void DisableInput()
	{
		isEnabled = false;
	}

	public void SetX(float value)
	{
		x = value;
	}
}
