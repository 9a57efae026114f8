/*
 * Clicking a level cell whose Kernel comes from a bare container should load the "Gameplay" scene.
 * The test waits up to five frames for that scene's task manager to finish booting, runs two more
 * frames, then checks that the cacheable task ran once and that Gameplay is the active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using zaltanix.game.ui;
using zaltanix.kernel;
using zaltanix.taskmanager;
using Zenject;

[Collection("Engine")]
public class KernelTests
{
    [Fact]
    public void ALevelCellEntersTheGameplaySceneAndItsTasksRunOnce()
    {
        Engine.Reset();
        TaskManager gameplayTasks = null;
        Engine.RegisterScene("Gameplay", () =>
        {
            gameplayTasks = Engine.CreateSceneObject<TaskManager>("Tasks");
            new GameObject("Task").AddComponent<TestTaskCacheableDefault>().transform.SetParent(gameplayTasks.transform);
        });
        // The counter is static, so it is reset before the scene can build and run the task.
        TestTaskCacheableDefault.taskRuns = 0;
        var kernel = new GameObject("Kernel").AddComponent<Kernel>();
        kernel.settings = new KernelSettings { scenes = new[] { new SceneModel { id = 1, name = "Menu" }, new SceneModel { id = 2, name = "Gameplay" } } };
        var cell = Engine.CreateSceneObject<LevelCellView>();
        var container = new DiContainer();
        container.Bind<Kernel>().FromInstance(kernel);
        container.Inject(cell);

        cell.OnCellViewClick();

        Assert.True(Engine.RunUntil(() => gameplayTasks != null && gameplayTasks.bootCompleted, 5));
        // Two extra frames after boot show that the task is not run a second time.
        Engine.Run(2);
        Assert.Equal(1, TestTaskCacheableDefault.taskRuns);
        Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
    }
}
