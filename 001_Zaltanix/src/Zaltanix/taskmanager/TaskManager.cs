using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.taskmanager
{
  /// <summary>
  /// Runs the tasks held by this object and its children: each one starts once all its
  /// dependencies have completed, and bootCompleted turns true when every task has completed.
  /// </summary>
  public class TaskManager : MonoBehaviour, ITaskManager
  {
      private readonly List<Task> _tasks = new List<Task>();
      private bool _running;
      private bool _dirty;
      private bool _stopped;

      /// <summary>
      /// The types of the cacheable tasks that completed. The Kernel hands each scene's manager the one set it keeps,
      /// so the tasks of a scene loaded again count as done without running.
      /// </summary>
      internal HashSet<System.Type> cachedTasks = new HashSet<System.Type>();

      public bool bootCompleted { get; private set; }

      public void StartTasks()
      {
          bootCompleted = false;
          _stopped = false;
          _tasks.Clear();

          foreach (Task task in GetComponentsInChildren<Task>(true))
          {
              // A task of a type that completed and asked not to run again counts as done without running.
              task.Prepare(this, cachedTasks.Contains(task.GetType()));
              _tasks.Add(task);
          }

          RunReadyTasks();
      }

      /// <summary>
      /// No further task is started; the running ones are left to finish.
      /// </summary>
      public void StopTasks()
      {
          _stopped = true;
      }

      internal void OnTaskCompleted(Task task)
      {
          if (task.Cached) cachedTasks.Add(task.GetType());
          RunReadyTasks();
      }

      private void RunReadyTasks()
      {
          // A task completing inside its own DoStart comes back here; the loop below picks up
          // what it unblocked.
          if (_running)
          {
              _dirty = true;
              return;
          }

          _running = true;

          do
          {
              _dirty = false;

              foreach (Task task in _tasks.ToArray())
              {
                  if (_stopped) break;

                  if (!task.started && DependenciesCompleted(task))
                  {
                      task.Run();
                  }
              }
          }
          while (_dirty && !_stopped);

          _running = false;

          bootCompleted = _tasks.TrueForAll(task => task.completed);
      }

      private static bool DependenciesCompleted(Task task)
      {
          if (task.dependencies == null) return true;

          foreach (Task dependency in task.dependencies)
          {
              if (dependency != null && !dependency.completed) return false;
          }

          return true;
      }
  }
}
