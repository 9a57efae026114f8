/*
 * Behavior tree task that starts the AI rising from underground and stays Running until IsBuried
 * turns false.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace ZombiesWar.Ai.Actions {
    public class AppearFromUnderground : ActionBase {
        public override void OnStart() {
            AI.AppearFromUnderground();
        }

        public override TaskStatus OnUpdate() {
            if (AI.IsBuried) {
                return TaskStatus.Running;
            }
            return TaskStatus.Success;
        }
    }
}
