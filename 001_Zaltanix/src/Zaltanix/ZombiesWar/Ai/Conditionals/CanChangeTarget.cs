/*
 * Behavior tree condition that allows a retarget only when two things hold. First, the cooldown
 * has passed. Second, the current target is missing, no longer valid, friendly, or outside the
 * owner's attack range. On Success it moves the next allowed time forward by RetargetCooldown.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Zaltanix.ZombiesWar.Ai.Variables;
using Zaltanix.ZombiesWar.Controllers;
using Zaltanix.ZombiesWar.Gameplay;

namespace Zaltanix.ZombiesWar.Ai.Conditionals
{
    public class CanChangeTarget : Conditional
    {
        public SharedBattleController BattleController;
        public SharedCharacterController Own;
        public SharedEntity Target;
        public SharedFloat RetargetCooldown;

        private double _nextRetargetTime;

        public override void OnStart()
        {
            // Starting at the current network time lets the first check after OnStart pass the
            // cooldown at once.
            _nextRetargetTime = BattleController.Value.Network.Time;
        }

        public override TaskStatus OnUpdate()
        {
            if (BattleController.Value.Network.Time < _nextRetargetTime)
                return TaskStatus.Failure;

            // A valid enemy target in range keeps the lock, returning Failure without touching the
            // cooldown.
            if (IsCurrentTargetValid(Target.Value) && Own.Value.AI.IsOnAttackRange(Target.Value))
                return TaskStatus.Failure;

            // At time 12.0 with a cooldown of 1.5, the next retarget is blocked until 13.5.
            _nextRetargetTime = BattleController.Value.Network.Time + RetargetCooldown.Value;
            return TaskStatus.Success;
        }

        private bool IsCurrentTargetValid(IEntity target)
        {
            // Ei targettia
            if (target == null)
                return false;

            // The target is resolved by GUID through the battle's characters controller before
            // IsValid is checked.
            var targetController = BattleController.Value.Characters.FindCharacterController(target.GUID);

            // Validoe
            if (!CharactersController.IsValid(targetController))
                return false;

            // Ei ole enää vihollinen
            if (BattleController.Value.Factions.AreFriends(Own.Value.Model.Faction, ((IFactionRelated) target).Faction))
                return false;

            return true;
        }
    }
}
