/*
 * Starts a scene's tasks and tells when all have completed.
 */
namespace zaltanix.taskmanager
{
  public interface ITaskManager
  {
      bool bootCompleted { get; }

      void StartTasks();
  }
}
