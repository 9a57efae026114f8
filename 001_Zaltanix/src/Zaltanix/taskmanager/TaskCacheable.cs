namespace zaltanix.taskmanager
{
  /// <summary>
  /// Task that, once completed, is not run again on a later StartTasks, unless it ends with
  /// CompleteWithoutCache.
  /// </summary>
  public abstract class TaskCacheable : Task
  {
      protected sealed override void DoStart()
      {
          dontRunAgain = true;
          DoStartCache();
      }

      protected virtual void DoStartCache()
      {
          Complete();
      }

      protected void CompleteWithoutCache()
      {
          dontRunAgain = false;
          Complete();
      }
  }
}
