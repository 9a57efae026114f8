/*
 * Integration test for the task manager found on the scene object named TestTaskManager. It clears
 * TestTask's shared slots and failed flag, starts the tasks, and polls once per frame until
 * bootCompleted. It passes only if every slot is set and no task reported an unfinished
 * dependency.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using zaltanix.taskmanager;

[IntegrationTest.DynamicTest("TestTasks")]
[IntegrationTest.Timeout(2)]
public class TestTaskManager : MonoBehaviour
{

    public ITaskManager taskManager;

    void Start()
    {
        this.DoTest();
    }

    public void DoTest()
    {
        this.taskManager = GameObject.Find("TestTaskManager").GetComponent<ITaskManager>();

        // Static fields keep their values between runs, so slots left set by an earlier run would
        // otherwise hide a task that never started.
        for(int i = 0; i < TestTask.taskCompleted.Length; i++)
        {
            TestTask.taskCompleted[i] = false;
        }

        TestTask.failed = false;

        taskManager.StartTasks();

        StartCoroutine(WaitForTasksAndTest());
    }

    IEnumerator WaitForTasksAndTest()
    {
        while( !this.taskManager.bootCompleted )
        {
            yield return null;
        }

        bool tasksCompleted = true;

        for(int i = 0; i < TestTask.taskCompleted.Length; i++)
        {
            if( !TestTask.taskCompleted[i] )
            {
                tasksCompleted = false;
                break;
            }
        }

        if( this.taskManager.bootCompleted && !TestTask.failed && tasksCompleted )
        {
            IntegrationTest.Pass();
        }
        else
        {
            IntegrationTest.Fail();
        }
    }
}
