/*
 * Behavior tree task that sends the shared character toward the target's position, re-issuing the
 * chase every RefreshDelay seconds so a moving target is followed. It fails if the character dies
 * or, when MustBeOnVisionRange is set, the target leaves vision range, and succeeds within 1 unit.
 */
using Zaltanix.ZombiesWar.Ai.Variables;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

namespace ZombiesWar.Ai.Actions {

    public class Chase : Action {

        public SharedCharacterController Own;
        public SharedEntity Target;
        public SharedBool MustBeOnVisionRange;
        public SharedFloat RefreshDelay;

        float _timeSinceLastRefresh;

        public override void OnStart() {
            ChaseTarget();
        }

        public override TaskStatus OnUpdate() {
            if (!Own.Value.AI.AmAlive) {
                return TaskStatus.Failure;
            }

            if (MustBeOnVisionRange.Value && !Own.Value.AI.IsOnVisionRange(Target.Value)) {
                return TaskStatus.Failure;
            }

            // Measured before any refresh, so this tick's result uses the positions at the start
            // of the update.
            var distanceToTarget = Vector3.Distance(Own.Value.View.Body.position, Target.Value.Body.position);

            if (HasToRefresh()) {
                ChaseTarget();
            } else {
                // A refresh tick adds no time, so with RefreshDelay 0.5 the next chase comes once
                // the summed deltas reach 0.5.
                _timeSinceLastRefresh += Time.deltaTime;
            }

            if (distanceToTarget >= 1f) {
                return TaskStatus.Running;
            }

            return TaskStatus.Success;
        }

        void ChaseTarget() {
            Own.Value.AI.Chase(Target.Value.Body.position);
            _timeSinceLastRefresh = 0;
        }

        bool HasToRefresh() {
            return _timeSinceLastRefresh >= RefreshDelay.Value;
        }

    }
}
