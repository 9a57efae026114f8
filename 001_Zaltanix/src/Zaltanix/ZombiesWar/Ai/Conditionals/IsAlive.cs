/*
 * Behavior tree condition that succeeds when the target resolves to a character controller that
 * passes CharactersController.IsValid.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Zaltanix.ZombiesWar.Ai.Variables;
using Zaltanix.ZombiesWar.Controllers;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Ai.Conditionals
{
    public class IsAlive : Conditional
    {
        public SharedBattleController BattleController;
        public SharedCharacterController TargetController;
        public SharedEntity TargetEntity;

        public override TaskStatus OnUpdate()
        {
            // Prefers the shared controller; otherwise it looks up the entity by GUID. With
            // neither set, null reaches IsValid.
            var targetController = TargetController.Value != null ? TargetController.Value : (TargetEntity.Value != null ? BattleController.Value.Characters.FindCharacterController(TargetEntity.Value.GUID) : null);

            if (!CharactersController.IsValid(targetController))
                return TaskStatus.Failure;


            return TaskStatus.Success;
        }
    }
}
