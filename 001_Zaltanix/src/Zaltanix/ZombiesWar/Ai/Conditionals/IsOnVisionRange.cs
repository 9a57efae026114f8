/*
 * Behavior tree condition that succeeds only while the owner is alive and its AI reports the
 * shared target within vision range.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Zaltanix.ZombiesWar.Ai.Variables;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Ai.Conditionals
{
    public class IsOnVisionRange : Conditional
    {
        public SharedCharacterController Own;
        public SharedEntity Target;

        public override TaskStatus OnUpdate()
        {
            // A dead owner fails before any range query.
            if (!Own.Value.AI.AmAlive)
            {
                return TaskStatus.Failure;
            }

            if (!Own.Value.AI.IsOnVisionRange(Target.Value))
            {
                return TaskStatus.Failure;
            }

            return TaskStatus.Success;
        }

    }
}
