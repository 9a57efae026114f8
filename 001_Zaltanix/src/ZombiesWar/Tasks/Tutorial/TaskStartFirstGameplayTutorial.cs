/*
 * Starts the first gameplay tutorial battle, or just completes if that tutorial is already done.
 * Starting stops the kernel's tasks and resets BattleData. It then fills BattleData for an offline
 * match against a local opponent with a forced win, sends a solo battle start call and begins
 * matchmaking with the current user's data. Complete is not called on this path.
 */
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.emitter;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.taskmanager;
using zaltanix.kernel;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Multiplayer;
using UnityEngine;
using Zenject;
using ZombiesWar.Systems.Tutorial;

namespace ZombiesWar.Tasks.Tutorial
{
    public class TaskStartFirstGameplayTutorial : zaltanix.taskmanager.Task
    {
        private TutorialSystem _tutorialSystem;
        private BattleData _battleData;
        private Kernel _kernel;
        private UserController _userController;
        private CallFactory _callFactory;

        [Inject]
        public void InjectDependencies(TutorialSystem tutorialSystem, BattleData battleData, Kernel kernel, UserController userController, CallFactory callFactory)
        {
            _tutorialSystem = tutorialSystem;
            _battleData = battleData;
            _kernel = kernel;
            _userController = userController;
            _callFactory = callFactory;
        }

        protected override void DoStart()
        {
            if (!_tutorialSystem.IsCompleted(ETutorial.FirstGameplay))
            {
                StartTutorial();
            }
            else
            {
                Complete();
            }
        }

        private void StartTutorial()
        {
            Debug.Log("#Tutorial#Starting first gameplay tutorial");

            _kernel.StopTasks();
            // Reset comes before the assignments below so it cannot overwrite them.
            _battleData.Reset();
            _battleData.MySide = 0;
            _battleData.levelPrefab = "FirstTutorialController";
            _battleData.Scenario = "TutorialZone";
            _battleData.IsOnline = false;
            _battleData.IsEnemyRemotePlayer = false;
            _battleData.IsResultForced = true;
            _battleData.ForcedResult = BattleData.ResultType.Win;

            var model = _userController.View.Model;
            
            // Elo is fixed at 1200 for this call, whatever the user's own elo is.
            var lastBattle = _callFactory.Create<CallBattleStartSolo>();
            lastBattle.Elo = 1200;
            lastBattle.Call(BattleRqManageLastBattle, rq => { });
            
            // Player data comes from the user view model and the user's current level.
            MultiplayerMachine.instance.StartMatchmaking(new MultiplayerPlayerData(model.id_user, model.nick.Value, model.elo.Value, model.clanName, _userController.GetUserCurrentLevel(), model.clanVisuals), "-1");
        }
        
        void BattleRqManageLastBattle(CallBase rq)
        {
	        // The cast assumes the response is the solo start call sent above; its token is stored
	        // on BattleData.
	        var battleFindMatchCall = rq as CallBattleStartSolo;
	        _battleData.LastBattleToken = battleFindMatchCall.lastBattleToken;
        }
    }
}
