using UnityEngine;
using Xunit;
using zaltanix.kernel;
using zaltanix.taskmanager;

[Collection("Engine")]
public class KernelTests
{
    [Fact]
    public void EnteringASceneLoadsItAndRunsItsTasksOnce()
    {
        Engine.Reset();
        TaskManager menuTasks = null;
        Engine.RegisterScene("Menu", () =>
        {
            menuTasks = Engine.CreateSceneObject<TaskManager>("Tasks");
            new GameObject("Task").AddComponent<TestTaskCacheableDefault>().transform.SetParent(menuTasks.transform);
        });
        TestTaskCacheableDefault.taskRuns = 0;
        var kernel = new GameObject("Kernel").AddComponent<Kernel>();
        kernel.settings = new KernelSettings { scenes = new[] { new SceneModel { id = 1, name = "Menu" } } };

        kernel.EnterScene(1, null);

        Assert.True(Engine.RunUntil(() => menuTasks != null && menuTasks.bootCompleted, 5));
        Engine.Run(2);
        Assert.Equal(1, TestTaskCacheableDefault.taskRuns);
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
