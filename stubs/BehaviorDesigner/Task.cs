// Stands in for Behavior Designer's tasks (BehaviorDesigner.Runtime.Tasks): the base of the actions and conditionals
// a behaviour tree runs, and the status they answer with.
using BehaviorDesigner.Runtime;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus
    {
        Failure,
        Success,
        Running
    }

    public abstract class Task
    {
        public BehaviorTree Owner { get; set; }

        public virtual void OnAwake() { }

        public virtual void OnStart() { }

        public virtual TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }
    }

    public abstract class Action : Task { }

    public abstract class Conditional : Task { }

    public class TaskCategoryAttribute : System.Attribute
    {
        public TaskCategoryAttribute(string category) { }
    }
}
