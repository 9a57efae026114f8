/*
 * Builds the battle level from the prefab named in BattleData. The prefab is loaded from Resources
 * under "Battle/" and instantiated as a child of this task's transform. Zenject then injects every
 * action of every state in its PlayMakerFSM, the init event is sent, and the FSM is handed to the
 * BattleController. The task completes once the controller reports ready.
 */
using zaltanix.taskmanager;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay;
using UnityEngine;
using System.Collections;
using Zaltanix.ZombiesWar.Multiplayer;
using Zenject;

namespace Zaltanix.ZombiesWar.Tasks
{
    public class TaskStartBattle : zaltanix.taskmanager.Task

    {
        [SerializeField]
        private BattleController _battleController;
        
        [Inject]
        private BattleData _battleData;

        [Inject]
        private DiContainer _zenject;

        protected override void DoStart()
        {
            StartCoroutine(StartGameRoutine());
        }

        private IEnumerator StartGameRoutine()
        {
            // Instantiate the game scene from prefab.
            var levelPrefab = (GameObject) Instantiate(Resources.Load("Battle/" + _battleData.levelPrefab));

            // Make the prefab game objects a children of this game object.
            levelPrefab.transform.parent = transform;

            // Initialize playmaker game.
            var playmakerFsm = levelPrefab.GetComponent<PlayMakerFSM>();
            
            // Inject states before sending event.
            InjectStates(playmakerFsm);
            // Sent only after injection, so actions run by the init event already have their
            // dependencies.
            playmakerFsm.SendEvent("ZOMBIEWAR / INIT");

            _battleController.PlayMakerFsm = playmakerFsm;

            while (!_battleController.IsReady)
            {
                Debug.Log("Waiting for battle to start.");
                // Logs on every 0.1 s poll until the controller is ready.
                yield return new WaitForSeconds(0.1f);
            }
            Complete();
        }

        private void InjectStates(PlayMakerFSM fsm)
        {
            foreach (var state in fsm.Fsm.States)
            {
                foreach (var action in state.Actions)
                {
                    _zenject.Inject(action);
                }
            }
        }
    }
}
