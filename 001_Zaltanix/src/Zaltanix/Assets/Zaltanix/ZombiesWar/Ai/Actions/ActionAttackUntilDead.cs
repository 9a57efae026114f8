/*
 * Behavior tree task that attacks the current target each tick and stays Running while it does; it
 * fails if the attacker is dead.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace Zaltanix.Assets.Zaltanix.ZombiesWar.Ai.Actions {
    internal class ActionAttackUntilDead : ActionBase {

        public override TaskStatus OnUpdate() {
            if (!AI.AmAlive) {
                return TaskStatus.Failure;
            }

            if (AI.IsCurrentTargetNullOrDead()) {
                return TaskStatus.Success;
            }

            // A hidden, dead, missing or out-of-range target ends the task with Success, so the
            // tree moves on; only a target that IsCurrentTargetValid rejects fails.
            if (!AI.CurrentTarget.View.IsVisible) {
                return TaskStatus.Success;
            }

            if (!AI.IsCurrentTargetOnAttackRange()) {
                return TaskStatus.Success;
            }

            if (!AI.IsCurrentTargetValid()) {
                return TaskStatus.Failure;
            }

            AI.Attack();
            return TaskStatus.Running;
        }
    }
}
