/*
 * Integration test that starts the task manager twice, waiting for bootCompleted after each start.
 * It passes only if TestTaskCacheable ran once in total and TestTaskCacheableDefault ran twice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using zaltanix.taskmanager;

[IntegrationTest.DynamicTest("TestTasks")]
[IntegrationTest.Timeout(2)]
public class TestTaskManagerCacheable : MonoBehaviour
{

    public ITaskManager taskManager;

    void Start()
    {
        this.DoTest();
    }

    public void DoTest()
    {
        this.taskManager = GameObject.Find("TestTaskManagerCacheable").GetComponent<ITaskManager>();

        // Both counters are static, so they are zeroed before the first start.
        TestTaskCacheableDefault.taskRuns = TestTaskCacheable.taskRuns = 0;

        taskManager.StartTasks();

        StartCoroutine(WaitForTasksAndTest());
    }

    IEnumerator WaitForTasks()
    {
        while( !this.taskManager.bootCompleted )
        {
            yield return null;
        }
    }

    IEnumerator WaitForTasksAndTest()
    {
        yield return StartCoroutine( WaitForTasks() );

        // On this second start the check below expects the task that set dontRunAgain to be
        // skipped and the other to run again.
        this.taskManager.StartTasks();

        yield return StartCoroutine( WaitForTasks() );

        if( this.taskManager.bootCompleted && TestTaskCacheable.taskRuns == 1 && TestTaskCacheableDefault.taskRuns == 2)
        {
            IntegrationTest.Pass();
        }
        else
        {
            IntegrationTest.Fail();
        }
    }
}
