/*
 * Event payload carrying a points value, fixed at construction.
 */
using UnityEngine;

public class ScoreEvent : GameEvent
{
    public ScoreEvent(int newPoints)
    {
        points = newPoints;
    }
    public int points
    {
        get;
        private set;
    }        
}
