/*
 * Behavior tree task tied to the AI's animator state named by State, which succeeds after Timeout
 * seconds, 3 by default, at the latest.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Ai.Actions {
    internal class WaitToExitAnimatorState : ActionBase {

        private float timeStart;
        public string State = "Attack";
        public float Timeout = 3f;

        public override void OnStart() {
            timeStart = Time.time;
            base.OnStart();
        }

        public override TaskStatus OnUpdate() {
            if (Time.time - timeStart > Timeout) {
                return TaskStatus.Success;
            }

            // Success also comes as soon as HasFinishedAnimationState returns false for State; the
            // task keeps Running only while that call returns true.
            if (!AI.HasFinishedAnimationState(State)) {
                return TaskStatus.Success;
            }
            return TaskStatus.Running;
        }
    }
}
