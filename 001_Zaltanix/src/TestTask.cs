/*
 * Records its own run in a shared static array slot chosen by taskId. It then sets the static
 * failed flag if any dependency's slot is still unset, and always calls Complete.
 */
using zaltanix.taskmanager;

public class TestTask : Task
{
    /// <summary>
    /// Four slots, so taskId must be 0 to 3. Each dependency must also carry a TestTask component
    /// for the lookup below.
    /// </summary>
    public static bool[] taskCompleted = new bool[4];

    public int taskId;
    public static bool failed;

    protected override void DoStart()
    {
        taskCompleted[this.taskId] = true;

        for(int i = 0; i < dependencies.Length;i++)
        {
            Task dep = this.dependencies[i];

            bool completed = taskCompleted[ dep.GetComponent<TestTask>().taskId ];

            if ( !completed )
            {
                failed = true;
                break;
            }
        }

        Complete();
    }
}   
