/*
 * Asks the method-injected tutorial system to sync with the server and completes right away,
 * without waiting on any result of that call.
 */
using ZombiesWar.Systems.Tutorial;
using zaltanix.taskmanager;
using Zenject;

namespace Zaltanix.ZombiesWar.Tasks
{
    public class TaskSyncTutorialProgress : zaltanix.taskmanager.Task
    {
        private TutorialSystem _tutorialSystem;

        [Inject]
        public void InjectDependencies(TutorialSystem tutorialSystem)
        {
            _tutorialSystem = tutorialSystem;
        }

        protected override void DoStart()
        {
            _tutorialSystem.SyncWithServer();
            Complete();
        }
    }
}
