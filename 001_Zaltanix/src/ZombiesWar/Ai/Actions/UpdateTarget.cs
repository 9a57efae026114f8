/*
 * Behavior tree task that has the shared character's AI calculate a new target, then succeeds
 * whatever the result.
 */
using Zaltanix.ZombiesWar.Ai.Variables;
using Zaltanix.ZombiesWar.Gameplay;
using BehaviorDesigner.Runtime.Tasks;

namespace ZombiesWar.Ai.Actions {
    public class UpdateTarget : Action {

        public SharedCharacterController Own;

        public override TaskStatus OnUpdate() {
            IEntity value = Own.Value.AI.CalculateNewTarget();
            return TaskStatus.Success;
        }
    }
}
