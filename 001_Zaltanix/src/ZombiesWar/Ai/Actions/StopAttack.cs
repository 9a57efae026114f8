/*
 * Behavior tree task that tells the shared character's AI to stop attacking, then returns the base
 * Action's update status.
 */
using Zaltanix.ZombiesWar.Ai.Variables;
using BehaviorDesigner.Runtime.Tasks;

namespace ZombiesWar.Ai.Actions {
    public class StopAttack : Action {

        public SharedCharacterController Own;

        public override TaskStatus OnUpdate() {
            Own.Value.AI.StopAttack();
            return base.OnUpdate();
        }
    }
}
