/*
 * Carries an enemy GameObject and a damage amount as a game event; both are fixed at construction.
 */
using UnityEngine;

namespace HotAirBalloonGame{
    public class EnemyAttackEvent : GameEvent{

        public EnemyAttackEvent(GameObject _enemy, float _damage){
            enemy = _enemy;
            damage = _damage;
        }

        public GameObject enemy{get; private set;}
        public float damage{get; private set;}

    }
}
