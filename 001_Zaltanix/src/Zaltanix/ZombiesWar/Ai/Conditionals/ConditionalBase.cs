/*
 * Base for conditions that need the owner's CharacterAIController; it fetches it once on awake
 * into a protected field used by SearchTarget and TargetOperation.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Zaltanix.ZombiesWar.Ai.Variables;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay.Spawn;
using Zaltanix.ZombiesWar.Model;
using UnityEngine;
namespace Zaltanix.ZombiesWar.Ai.Conditionals
{
    public class ConditionalBase : Conditional
    {
        protected CharacterAIController AI;

        public override void OnAwake()
        {
            AI = base.Owner.GetComponent<CharacterAIController>();
        }
    }
}
