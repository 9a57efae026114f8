/*
 * Behavior tree task that hides the character's view and sends it away from z=0 by FleeRange along
 * z, succeeding within 1 unit of that point or failing if it dies.
 */
using Zaltanix.ZombiesWar.Ai.Variables;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace ZombiesWar.Ai.Actions {

    public class Flee : Action {

        public SharedCharacterController Own;
        public BehaviorDesigner.Runtime.SharedFloat FleeRange;
        Vector3 _fleePoint;

        public override void OnStart() {
            Own.Value.View.IsVisible = false;
            _fleePoint = Own.Value.View.Body.position;
            // The sign of z picks the direction: z -2 with FleeRange 5 gives -7, z 3 gives 8, and
            // z exactly 0 goes positive.
            if (_fleePoint.z < 0) {
                _fleePoint.z -= FleeRange.Value;
            } else {
                _fleePoint.z += FleeRange.Value;
            }
            Own.Value.AI.Chase(_fleePoint);

            base.OnStart();
        }

        public override TaskStatus OnUpdate() {
            if (!Own.Value.AI.AmAlive) {
                return TaskStatus.Failure;
            }

            var distanceToTarget = Vector3.Distance(Own.Value.View.Body.position, _fleePoint);

            if (distanceToTarget > 1f) {
                return TaskStatus.Running;
            }
            return TaskStatus.Success;
        }
    }
}
