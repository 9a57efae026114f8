/*
 * Multi-purpose behavior tree task whose operation, chosen in the inspector, either queries the
 * owner's AI about its target or triggers an action on it. Queries return Success or Failure from
 * the AI's answer, while ATTACK and CHASE always report Success after calling the AI.
 */
using BehaviorDesigner.Runtime.Tasks;
using Zaltanix.ZombiesWar.Controllers;
using Zaltanix.ZombiesWar.Gameplay;

namespace Zaltanix.ZombiesWar.Ai.Conditionals
{
    [TaskCategory("ZombieWar")]
    public class TargetOperation : ConditionalBase
    {
        public enum TYPE_OPERATION
        {
            SEARCH_NEW_TARGET,
            HAVE_TARGET,
            CHECK_CURRENT_TARGET_ON_RANGE ,
            ATTACK,
            CHASE
        }

        public TYPE_OPERATION operation;

        public override TaskStatus OnUpdate()
        {
            switch (operation)
            {
                // Same logic as SearchTarget: it fails only when a permitted search finds no valid
                // character, and it succeeds when no change is allowed.
                case TYPE_OPERATION.SEARCH_NEW_TARGET:
                    if (AI.CanChangeTarget())
                    {
                        var newTarget = AI.FindNewTarget();

                        if (!CharactersController.IsValid(newTarget))
                            return TaskStatus.Failure;

                        AI.FocusOn(newTarget);
                    }
                    return TaskStatus.Success;

                case TYPE_OPERATION.HAVE_TARGET:
                    if (AI.IsCurrentTargetValid())
                        return TaskStatus.Success;
                    else
                        return TaskStatus.Failure;

                case TYPE_OPERATION.CHECK_CURRENT_TARGET_ON_RANGE:
                    if (AI.IsCurrentTargetOnAttackRange())
                        return TaskStatus.Success;
                    else
                        return TaskStatus.Failure;

                // Returns Success regardless of outcome, so the tree cannot tell from this task
                // whether an attack landed.
                case TYPE_OPERATION.ATTACK:
                    AI.Attack();
                    return TaskStatus.Success;

                case TYPE_OPERATION.CHASE:
                    AI.ChaseCurrent();
                    return TaskStatus.Success;

                // Reached only by an enum value outside the five defined ones, which yields
                // Failure.
                default:
                    return TaskStatus.Failure;
            }
        }
    }
}
