// Stands in for Behavior Designer's BehaviorTree component and BehaviorManager (BehaviorDesigner.Runtime). A tree is
// a root task list that Tick runs in order as a sequence does: a task that answers Running is resumed at the next
// Tick, a failure ends the pass, and a finished pass starts over at the next Tick. Each tree holds its own variables. The project ticks its trees
// itself through BehaviorManager.instance.Tick; a disabled tree does not run.
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class BehaviorTree : MonoBehaviour
    {
        public List<Task> RootTasks = new List<Task>();

        private bool _awake;
        private int _current;
        private bool _started;

        internal void Tick()
        {
            if (!_awake)
            {
                _awake = true;
                // Each tree runs its own tasks and variables, as each loads its own from its serialized data: a copied object
                // shares none.
                var variables = new Dictionary<SharedVariable, SharedVariable>();
                RootTasks = RootTasks.ConvertAll(task => task.Copy(shared =>
                    variables.TryGetValue(shared, out var own) ? own : variables[shared] = shared.CopyFor(gameObject)));
                foreach (var task in RootTasks)
                {
                    task.Owner = this;
                    task.OnAwake();
                }
            }

            while (_current < RootTasks.Count)
            {
                var task = RootTasks[_current];
                if (!_started)
                {
                    _started = true;
                    task.OnStart();
                }
                var status = task.OnUpdate();
                if (status == TaskStatus.Running)
                {
                    return;
                }
                _started = false;
                _current++;
                if (status == TaskStatus.Failure)
                {
                    _current = 0;
                    return;
                }
            }
            _current = 0;
        }
    }

    public class BehaviorManager
    {
        public static BehaviorManager instance = new BehaviorManager();

        public void Tick(BehaviorTree tree)
        {
            if (tree.enabled)
            {
                tree.Tick();
            }
        }
    }
}
