/*
 * Behavior tree task that asks the AI to resurrect when it starts, then stays Running until the AI
 * reports being alive.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace Zaltanix.Assets.Zaltanix.ZombiesWar.Ai.Actions {

    [TaskCategory("Gameplay")]
    public class Resurrect : ActionBase {

        public override void OnStart() {
            AI.Resurrect();
        }

        public override TaskStatus OnUpdate() {
            if (!AI.AmAlive) {
                return TaskStatus.Running;
            }

            return TaskStatus.Success;
        }
    }

}
