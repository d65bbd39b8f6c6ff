/*
 * Adds a freely settable float weight to State, starting at zero unless the constructor supplies
 * one.
 */
using UnityEngine;

namespace ZenteVex {
    public class WeightedState : State {

        public float Weight { get; set; }

        public WeightedState(GameObject stateOwner) : base(stateOwner) {
            Weight = 0;
        }

        public WeightedState(GameObject stateOwner, float startWeight) : base(stateOwner) {
            Weight = startWeight;
        }
    }
}
