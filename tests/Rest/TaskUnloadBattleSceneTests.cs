/*
 * Checks TaskUnloadBattleScene running under a TaskManager. Two scenario scenes are loaded
 * additively over Battle, and only the one named by the injected BattleData.Scenario may be
 * unloaded. The task is parented under the TaskManager, and BattleData is injected through a fresh
 * DiContainer. StartTasks plus one frame must then complete boot, with Battle still the active
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using zaltanix.taskmanager;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Tasks;
using Zenject;

[Collection("Engine")]
public class TaskUnloadBattleSceneTests
{
    [Fact]
    public void TheBattlesScenarioSceneIsUnloadedAndTheBattleSceneStays()
    {
        Engine.Reset();
        TaskManager tasks = null;
        TaskUnloadBattleScene unload = null;
        GameObject scenario = null, otherScenario = null;
        Engine.RegisterScene("Battle", () =>
        {
            tasks = Engine.CreateSceneObject<TaskManager>("Tasks");
            // Parented under the TaskManager's transform, which places this task under the manager
            // that StartTasks runs.
            unload = new GameObject("Unload").AddComponent<TaskUnloadBattleScene>();
            unload.transform.SetParent(tasks.transform);
        });
        // Both scenario scenes make a GameObject named Zone, so the checks below tell them apart
        // by reference, not by name.
        Engine.RegisterScene("HordeMode01", () => scenario = new GameObject("Zone"));
        Engine.RegisterScene("BattleZone1", () => otherScenario = new GameObject("Zone"));
        SceneManager.LoadScene("Battle");
        SceneManager.LoadScene("HordeMode01", LoadSceneMode.Additive);
        SceneManager.LoadScene("BattleZone1", LoadSceneMode.Additive);
        var container = new DiContainer();
        container.Bind<BattleData>().FromInstance(new BattleData { Scenario = "HordeMode01" });
        container.Inject(unload);

        tasks.StartTasks();
        Engine.Step();

        Assert.True(tasks.bootCompleted);
        // Unity's overloaded == reports a destroyed object as null, so the unloaded scene's Zone
        // equals null while the other scene's does not.
        Assert.True(scenario == null);
        Assert.False(otherScenario == null);
        Assert.False(tasks == null);
        Assert.Equal("Battle", SceneManager.GetActiveScene().name);
    }
}
