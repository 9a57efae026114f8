/*
 * Counts each run in a static counter and completes. Unlike TestTaskCacheable, it does not set
 * dontRunAgain.
 */
namespace zaltanix.taskmanager
{
  public class TestTaskCacheableDefault : Task
  {
      public static int taskRuns = 0;

      protected override void DoStart() 
      {
          taskRuns++;

          Complete();
      }
  }
}
