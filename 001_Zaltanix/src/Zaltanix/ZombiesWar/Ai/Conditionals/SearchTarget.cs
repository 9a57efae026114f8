/*
 * Condition that, when the AI allows a target change, finds a new target and focuses on it. It
 * fails only when that search returns an invalid character.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Zaltanix.ZombiesWar.Ai.Variables;
using Zaltanix.ZombiesWar.Controllers;
using Zaltanix.ZombiesWar.Gameplay;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Ai.Conditionals
{
    public class SearchTarget : ConditionalBase
    {
        public override TaskStatus OnUpdate()
        {
            if (AI.CanChangeTarget())
            {
                var newTarget = AI.FindNewTarget();

                if (!CharactersController.IsValid(newTarget))
                    return TaskStatus.Failure;

                AI.FocusOn(newTarget);
            }

            // Also succeeds when a change is not allowed, keeping the current focus.
            return TaskStatus.Success;
        }
    }
}
