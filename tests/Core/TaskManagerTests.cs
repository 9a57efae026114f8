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
            dependencyWasCompleted = dependencies[0].completed;
            Complete();
        }
    }

    private class OfferTask : TaskCacheable
    {
        public int runs;
        public bool ready;

        protected override void DoStartCache()
        {
            runs++;
            if (ready) Complete(); else CompleteWithoutCache();
        }
    }

    private static T AddTask<T>(TaskManager manager) where T : Task
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(manager.transform);
        return go.AddComponent<T>();
    }

    [Fact]
    public void ATaskStartsOnlyAfterTheTaskItDependsOnCompletes()
    {
        Engine.Reset();
        var manager = Engine.CreateSceneObject<TaskManager>("Boot");
        var slow = AddTask<SlowTask>(manager);
        var dependent = AddTask<DependentTask>(manager);
        dependent.dependencies = new Task[] { slow };

        manager.StartTasks();

        Assert.False(dependent.ran);
        Assert.False(manager.bootCompleted);
        Assert.True(Engine.RunUntil(() => manager.bootCompleted, 10));
        Assert.True(dependent.ran);
        Assert.True(dependent.dependencyWasCompleted);
    }

    [Fact]
    public void ACacheableTaskRunsAgainUntilItCompletesWithCache()
    {
        Engine.Reset();
        var manager = Engine.CreateSceneObject<TaskManager>("Boot");
        var offer = AddTask<OfferTask>(manager);

        manager.StartTasks();
        offer.ready = true;
        manager.StartTasks();
        manager.StartTasks();

        Assert.Equal(2, offer.runs);
        Assert.True(manager.bootCompleted);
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
        manager.StopTasks();
        Engine.Run(5);

        Assert.True(slow.completed);
        Assert.False(dependent.ran);
        Assert.False(manager.bootCompleted);
    }
}
