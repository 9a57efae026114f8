using UnityEngine;

namespace zaltanix.taskmanager
{
  /// <summary>
  /// One step of a scene's start-up. The task manager calls DoStart once every task in
  /// dependencies has completed; the task ends by calling Complete.
  /// </summary>
  public abstract class Task : MonoBehaviour
  {
      public Task[] dependencies;

      /// <summary>
      /// Set by a task that must not run again on a later StartTasks once it has completed.
      /// </summary>
      protected bool dontRunAgain;

      private TaskManager _manager;

      public bool started { get; private set; }

      public bool completed { get; private set; }

      internal bool Cached => dontRunAgain && completed;

      internal void Prepare(TaskManager manager, bool cached)
      {
          _manager = manager;
          started = cached;
          completed = cached;
      }

      internal void Run()
      {
          started = true;
          DoStart();
      }

      protected virtual void DoStart()
      {
          Complete();
      }

      protected void Complete()
      {
          if (completed) return;

          completed = true;

          if (_manager != null)
          {
              _manager.OnTaskCompleted(this);
          }
      }
  }
}
