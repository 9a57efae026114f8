/*
 * Behavior tree task that starts burying the AI and stays Running until IsBuried becomes true.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace ZombiesWar.Ai.Actions {
    public class HideUndreground : ActionBase {
        public override void OnStart() {
            AI.HideUnderground();
        }

        public override TaskStatus OnUpdate() {
            if (!AI.IsBuried) {
                return TaskStatus.Running;
            }
            return TaskStatus.Success;
        }
    }
}
