/*
 * Builds the "TestTasks" scene from code and runs its two integration tests, TestTaskManager and
 * TestTaskManagerCacheable, each of which looks for its own task manager object. The test waits
 * until both have reported and checks that both passed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using zaltanix.taskmanager;

[Collection("Engine")]
public class TestTasksSceneTests
{
    private static T AddTask<T>(TaskManager manager, string name) where T : Task
    {
        var go = new GameObject(name);
        go.transform.SetParent(manager.transform);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The "TestTasks" scene: the TestTask graph 0 -> (1, 2) -> 3, added dependents first, and the
    /// cacheable pair, each under the task manager object its test looks for.
    /// </summary>
    private static void BuildTestTasksScene()
    {
        var manager = Engine.CreateSceneObject<TaskManager>("TestTaskManager");
        var tasks = new TestTask[4];
        // The tasks array stays indexed by id whatever the creation order, so the dependency
        // wiring below can refer to tasks by id.
        foreach (int id in new[] { 3, 2, 1, 0 })
        {
            tasks[id] = AddTask<TestTask>(manager, "TestTask" + id);
            tasks[id].taskId = id;
        }
        tasks[1].dependencies = new Task[] { tasks[0] };
        tasks[2].dependencies = new Task[] { tasks[0] };
        tasks[3].dependencies = new Task[] { tasks[1], tasks[2] };
        // Each test component is created only after its manager and tasks exist in the scene.
        Engine.CreateSceneObject<TestTaskManager>();

        var cacheable = Engine.CreateSceneObject<TaskManager>("TestTaskManagerCacheable");
        AddTask<TestTaskCacheable>(cacheable, "TestTaskCacheable");
        AddTask<TestTaskCacheableDefault>(cacheable, "TestTaskCacheableDefault");
        Engine.CreateSceneObject<TestTaskManagerCacheable>();
    }

    [Fact]
    public void TheFirstCommitsTaskManagerTestsPass()
    {
        Engine.Reset();
        IntegrationTest.Results.Clear();
        Engine.RegisterScene("TestTasks", BuildTestTasksScene);

        SceneManager.LoadScene("TestTasks");
        // Both tests have a 2 s timeout: 60 frames of 1/30 s.
        Engine.RunUntil(() => IntegrationTest.Results.Count == 2, 60);

        // Names are sorted because the two tests may report in either order.
        Assert.Equal(new[] { "TestTaskManager", "TestTaskManagerCacheable" }, IntegrationTest.Results.Select(r => r.Test).OrderBy(t => t));
        // The test's name becomes the failure message, so a failing assert shows which test
        // failed.
        Assert.All(IntegrationTest.Results, r => Assert.True(r.Passed, r.Test));
    }
}
