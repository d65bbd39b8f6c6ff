/*
 * A single shared instance keeps one listener list for each exact type T. Listeners of a base type
 * therefore don't hear a subclass event. Adding the same delegate twice keeps one entry.
 */
using System;
using System.Collections.Generic;

// Typed event bus: Raise reaches the listeners of the event's runtime type, in the order they were added.
public class Events
{
	static Events eventsInstance = new Events ();
	public static Events instance { get { return eventsInstance; } }

	public delegate void EventDelegate<T> (T e) where T : GameEvent;

	readonly Dictionary<Type, List<Delegate>> listeners = new Dictionary<Type, List<Delegate>> ();

	public void AddListener<T> (EventDelegate<T> del) where T : GameEvent
	{
		List<Delegate> list;
		if (!listeners.TryGetValue (typeof(T), out list))
		{
			list = new List<Delegate> ();
			listeners[typeof(T)] = list;
		}
		if (!list.Contains (del))
			list.Add (del);
	}

	public void RemoveListener<T> (EventDelegate<T> del) where T : GameEvent
	{
		List<Delegate> list;
		if (listeners.TryGetValue (typeof(T), out list))
			list.Remove (del);
	}

	public void Raise (GameEvent e)
	{
		List<Delegate> list;
		if (e == null || !listeners.TryGetValue (e.GetType (), out list))
			return;
		// Runs over a snapshot, so listeners may add or remove during a Raise. The Contains check
		// skips one removed earlier in the same Raise.
		foreach (Delegate del in list.ToArray ())
		{
			if (list.Contains (del))
				del.DynamicInvoke (e);
		}
	}
}
