/*
 * Sets the base unload task's scene name from BattleData.Scenario, and only then runs the base
 * DoStart so the right scene is unloaded.
 */
using UnityEngine;
using zaltanix.taskmanager;
using zaltanix.kernel;
using Zaltanix.ZombiesWar.Gameplay;
using Zenject;

namespace Zaltanix.ZombiesWar.Tasks
{
    public class TaskUnloadBattleScene : TaskUnloadScene

    {
        [Inject]
        private BattleData _battleData;

        protected override void DoStart()
        {
            sceneName = _battleData.Scenario;
            base.DoStart();
        }
    }
}
