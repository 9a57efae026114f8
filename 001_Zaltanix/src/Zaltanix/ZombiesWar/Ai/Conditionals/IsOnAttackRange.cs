/*
 * Behavior tree condition that succeeds only while the owner is alive and its AI reports the
 * shared target within attack range.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Zaltanix.ZombiesWar.Ai.Variables;
using Zaltanix.ZombiesWar.Gameplay;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Ai.Conditionals
{
    public class IsOnAttackRange : Conditional
    {
        public SharedCharacterController Own;
        public SharedEntity Target;

        public override TaskStatus OnUpdate()
        {
            // Checked first, so a dead owner fails without a range query.
            if (!Own.Value.AI.AmAlive)
            {
                return TaskStatus.Failure;
            }


            if (!Own.Value.AI.IsOnAttackRange(Target.Value))
            {
                return TaskStatus.Failure;
            }

            return TaskStatus.Success;
        }

    }
}
