/*
 * Base state held by a GameObject, with Enter, Run and Exit hooks. Its duration counter goes down
 * by one on each Run until it reaches zero.
 */
using UnityEngine;

namespace ZenteVex {
    public abstract class State {

        public GameObject Owner { get; protected set; }

        public int Duration { get; protected set; }

        protected State(GameObject stateOwner) {
            Owner = stateOwner;
            Duration = 0;
        }

        public virtual void Run() {
            if (Duration > 0)
                Duration--;
        }

        public virtual void Enter() {}
        public virtual void Exit() {}
    }
}
