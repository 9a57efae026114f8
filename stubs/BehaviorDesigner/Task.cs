// Stands in for Behavior Designer's tasks (BehaviorDesigner.Runtime.Tasks): the base of the actions and conditionals
// a behaviour tree runs, the status they answer with, and the sequence and selector that join them into branches.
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

        /// <summary>This task as a tree of its own holds it: a copy, with copies of its children and the tree's own variables.</summary>
        internal virtual Task Copy(System.Func<SharedVariable, SharedVariable> variable)
        {
            var copy = (Task)MemberwiseClone();
            for (var type = GetType(); type != typeof(Task); type = type.BaseType)
            {
                foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if (field.GetValue(this) is SharedVariable shared) field.SetValue(copy, variable(shared));
                }
            }
            return copy;
        }
    }

    public abstract class Action : Task { }

    public abstract class Conditional : Task { }

    /// <summary>
    /// A task that runs its children: a tree's branches. Its children are asked again from the first at each of its
    /// updates, as when each of them aborts the ones after it.
    /// </summary>
    public abstract class ParentTask : Task
    {
        public System.Collections.Generic.List<Task> Children = new System.Collections.Generic.List<Task>();

        internal override Task Copy(System.Func<SharedVariable, SharedVariable> variable)
        {
            var copy = (ParentTask)base.Copy(variable);
            copy.Children = Children.ConvertAll(child => child.Copy(variable));
            return copy;
        }

        public override void OnAwake()
        {
            foreach (var child in Children)
            {
                child.Owner = Owner;
                child.OnAwake();
            }
        }

        // The first child's status that is not the one this task goes on through; that one once all have given it.
        protected TaskStatus Run(TaskStatus goOnThrough)
        {
            foreach (var child in Children)
            {
                var status = child.OnUpdate();
                if (status != goOnThrough) return status;
            }
            return goOnThrough;
        }
    }

    /// <summary>Runs its children until one fails or runs.</summary>
    public class Sequence : ParentTask
    {
        public override TaskStatus OnUpdate() => Run(TaskStatus.Success);
    }

    /// <summary>Runs its children until one succeeds or runs.</summary>
    public class Selector : ParentTask
    {
        public override TaskStatus OnUpdate() => Run(TaskStatus.Failure);
    }

    public class TaskCategoryAttribute : System.Attribute
    {
        public TaskCategoryAttribute(string category) { }
    }
}
