/*
 * Behavior tree task that waits one attack interval, read from the AI when the task starts, then
 * succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Zaltanix.Assets.Zaltanix.ZombiesWar.Ai.Actions {
    internal class ActionWait : ActionBase {
        public WAIT_TYPE waitType;
        protected float startTime;
        protected float endTime;

        public override void OnStart() {
            startTime = Time.time;
            // The deadline is fixed here, so a change to the attack interval during the wait only
            // applies from the next start.
            endTime = startTime + AI.GetAttackInterval();
        }

        public override TaskStatus OnUpdate() {
            if (Time.time >= endTime) {
                return TaskStatus.Success;
            }
            return TaskStatus.Running;
        }

        public enum WAIT_TYPE {
            WAIT_ATTACK_TIME
        }
    }
}
