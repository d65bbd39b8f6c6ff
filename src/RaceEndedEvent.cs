/*
 * Event with no data that RaceManager raises at the finish line; gems, animals and generators
 * listen for it.
 */
using UnityEngine;

public class RaceEndedEvent : GameEvent {
	
}
