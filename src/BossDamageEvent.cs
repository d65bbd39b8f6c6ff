/*
 * Event payload carrying a boss object and its health value, both set once in the constructor and
 * read-only afterwards.
 */
using UnityEngine;

public class BossDamageEvent : GameEvent {
    public BossDamageEvent(GameObject bossObject, int bossHealth)
    {
        boss = bossObject;
        health = bossHealth;
    }
    public GameObject boss
    {
        get;
        private set;
    }
    public int health
    {
        get;
        private set;
    }         
}
