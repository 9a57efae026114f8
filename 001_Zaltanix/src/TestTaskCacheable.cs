/*
 * Counts each run in a static counter and sets dontRunAgain before completing.
 */
using zaltanix.taskmanager;

public class TestTaskCacheable : Task
{
    public static int taskRuns = 0;

    protected override void DoStart()
    {
        dontRunAgain = true;
        taskRuns++;

        Complete();
    }
}
