/*
 * Behavior tree task that issues one attack on the shared Target and succeeds at once, or fails if
 * the shared character is dead.
 */
using Zaltanix.ZombiesWar.Ai.Variables;
using BehaviorDesigner.Runtime.Tasks;

namespace ZombiesWar.Ai.Actions {

    public class Attack : Action {
        public SharedCharacterController Own;
        public SharedEntity Target;

        public override TaskStatus OnUpdate() {
            if (!Own.Value.AI.AmAlive) {
                return TaskStatus.Failure;
            }

            Own.Value.AI.Attack(Target.Value);
            return TaskStatus.Success;
        }
    }

}
