/*
 * Stopping a TaskManager right after starting it lets a task already running finish, but no task
 * waiting on it starts, and the manager never reports boot completion. SlowTask completes two
 * frames after it starts, through a coroutine, and DependentTask records whether it ran.
 */
using System.Collections;
using UnityEngine;
using Xunit;
using zaltanix.taskmanager;

[Collection("Engine")]
public class TaskManagerTests
{
    private class SlowTask : Task
    {
        protected override void DoStart()
        {
            StartCoroutine(CompleteLater());
        }

        private IEnumerator CompleteLater()
        {
            yield return null;
            yield return null;
            Complete();
        }
    }

    private class DependentTask : Task
    {
        public bool ran;
        public bool dependencyWasCompleted;

        protected override void DoStart()
        {
            ran = true;
            // Records whether its only dependency had finished at the moment it was started.
            dependencyWasCompleted = dependencies[0].completed;
            Complete();
        }
    }

    private static T AddTask<T>(TaskManager manager) where T : Task
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(manager.transform);
        return go.AddComponent<T>();
    }

    [Fact]
    public void AfterStopTasksNoFurtherTaskStarts()
    {
        Engine.Reset();
        var manager = Engine.CreateSceneObject<TaskManager>("Boot");
        var slow = AddTask<SlowTask>(manager);
        var dependent = AddTask<DependentTask>(manager);
        dependent.dependencies = new Task[] { slow };

        manager.StartTasks();
        // The stop comes before any frame has run, while SlowTask is still inside its coroutine.
        manager.StopTasks();
        // Five frames are more than SlowTask's two yields need, so the dependent task had time to
        // start if stopping did not prevent it.
        Engine.Run(5);

        Assert.True(slow.completed);
        Assert.False(dependent.ran);
        Assert.False(manager.bootCompleted);
    }
}
