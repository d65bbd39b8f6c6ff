/*
 * Player event hierarchy: PlayerEvent carries the player object and PlayerDeathEvent adds a spawn
 * position; the damage, heal, respawn and poison events add nothing, so listeners tell them apart
 * by type alone.
 */
using UnityEngine;

public class PlayerEvent : GameEvent {
    public PlayerEvent(GameObject _player)
    {
        player = _player;
    }
    public GameObject player
    {
        get;
        // The protected setter lets subclasses set the player after construction; outside code can
        // only read it.
        protected set;
    }       
}
public class PlayerDeathEvent : PlayerEvent
{
    public PlayerDeathEvent(GameObject _player, Vector3 _spawnPosition) : base(_player)
    {
        spawnPosition = _spawnPosition;
    }
    public Vector3 spawnPosition
    {
        get;
        protected set;
    }       
}
public class PlayerDamageEvent : PlayerEvent
{
    public PlayerDamageEvent(GameObject _player) : base(_player){

    }       
}
public class PlayerHealEvent : PlayerEvent
{
    public PlayerHealEvent(GameObject _player) : base(_player){

    }       
}
public class PlayerRespawnEvent : PlayerEvent
{
    public PlayerRespawnEvent(GameObject _player) : base(_player){

    }       
}
public class PlayerPoisonEvent : PlayerEvent
{
    public PlayerPoisonEvent(GameObject _player) : base(_player){

    }       
}
