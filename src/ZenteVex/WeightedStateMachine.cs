/*
 * Runs one WeightedState at a time from a named set; a decision picks a state at random by weight.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZenteVex {
    public class WeightedStateMachine {
        private readonly Dictionary<string, WeightedState> _states;

        public string CurrentName { get; private set; }
        public WeightedState Current { get; private set; }

        /// <summary>
        /// The initial state's Enter runs inside the constructor. An unknown name throws
        /// KeyNotFoundException.
        /// </summary>
        public WeightedStateMachine(Dictionary<string, WeightedState> states, string initialState) {
            _states = states;
            SetState(initialState);
        }

        public void Run() {
            if (Current != null)
                Current.Run();
        }

        public void SetWeight(string name, float weight) {
            _states[name].Weight = weight;
        }

        /// <summary>
        /// This is a roulette pick where negative weights count as zero. If every weight is zero,
        /// the current state is kept. With A=1 and B=3, a pick of 2.5 passes A (2.5 ≥ 1, leaving
        /// 1.5) and lands on B.
        /// </summary>
        public string GetWeightedDecision() {
            float total = 0f;
            foreach (var s in _states.Values)
                total += Mathf.Max(0f, s.Weight);
            if (total <= 0f)
                return CurrentName;
            float pick = Random.Range(0f, total);
            string last = CurrentName;
            foreach (var pair in _states) {
                float w = Mathf.Max(0f, pair.Value.Weight);
                if (w <= 0f)
                    continue;
                last = pair.Key;
                if (pick < w)
                    return pair.Key;
                pick -= w;
            }
            // Random.Range can return total itself. In that case the loop finishes without a
            // match, and the last state with positive weight is returned.
            return last;
        }

        /// <summary>
        /// The old state exits before the new one enters. Setting the current name again exits that
        /// state and re-enters it.
        /// </summary>
        public void SetState(string name) {
            if (Current != null)
                Current.Exit();
            CurrentName = name;
            Current = _states[name];
            Current.Enter();
        }
    }
}
