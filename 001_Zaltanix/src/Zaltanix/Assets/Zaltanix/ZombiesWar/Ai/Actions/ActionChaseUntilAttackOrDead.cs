/*
 * Behavior tree task that moves the AI each tick in one of three modes chosen by chaseType,
 * failing if the AI is dead and otherwise staying Running. Only CURRENT_TARGET mode can succeed:
 * once the target is gone or within attack range.
 */
using Zaltanix.Assets.Zaltanix.ZombiesWar.Ai;
using Zaltanix.ZombiesWar.Gameplay;
using BehaviorDesigner.Runtime.Tasks;

namespace Zaltanix.Assets.Zaltanix.ZombiesWar.Ai.Actions {
    internal class ActionChaseUntilAttackOrDead : ActionBase {

        public ChaseType chaseType;

        public override TaskStatus OnUpdate() {
            if (!AI.AmAlive) {
                return TaskStatus.Failure;
            }

            switch (chaseType) {
                case ChaseType.CURRENT_TARGET:
                    if (AI.IsCurrentTargetNullOrDead()) {
                        return TaskStatus.Success;
                    }

                    if (AI.IsCurrentTargetOnAttackRange()) {
                        return TaskStatus.Success;
                    }

                    // When a swap is allowed, the target is replaced first, so the chase below
                    // follows whatever FocusOn left as CurrentTarget.
                    if (AI.CanChangeTarget()) {
                        CharacterGameplayController newTarget = AI.FindNewTarget();
                        AI.FocusOn(newTarget);
                    }

                    AI.ChaseTarget(AI.CurrentTarget);
                    break;
                // The vehicle and direction modes never return Success here; they run until the
                // tree interrupts them or the AI dies.
                case ChaseType.RIVAL_VECHICLE:
                    AI.ChaseEnemyVehicle();
                    break;
                case ChaseType.RIVAL_DIRECTION:
                    AI.ChaseRivalDirection();
                    break;
            }

            return TaskStatus.Running;
        }

        public enum ChaseType {
            CURRENT_TARGET,
            RIVAL_VECHICLE,
            RIVAL_DIRECTION
        }
    }
}
