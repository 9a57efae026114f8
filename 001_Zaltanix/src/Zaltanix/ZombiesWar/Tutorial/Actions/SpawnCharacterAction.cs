/*
 * Spawns a character of the given id and level for the player or the enemy faction at a fixed
 * position. The character faces the opposing faction's main vehicle. It uses the injected
 * BattleController and finishes at once.
 */
using zaltanix.core.model.character;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Model.Factions;
using DG.Tweening;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
    [ActionCategory("Zaltanix/Tutorial")]
    [Tooltip("Spawns a character for a faction in the given position")]
    public class SpawnCharacterAction : FsmStateAction
    {
        public FsmString Character;

        public FsmInt Level;

        public Vector3 Position;

        public FsmBool IsEnemy;
        
        private BattleController _battleController;

        [Inject]
        public void InjectDependencies(BattleController battleController)
        {
            _battleController = battleController;
        }
        
        public override void OnEnter()
        {
            // IsEnemy picks the spawning faction; the opponent is always the other one.
            var faction = IsEnemy.Value ? _battleController.EnemyFaction : _battleController.PlayerFaction;
            var oponentFaction = IsEnemy.Value ? _battleController.PlayerFaction : _battleController.EnemyFaction;
            // Unit vector from the spawner's main vehicle body toward the opponent's: with bodies
            // at (0,0,0) and (10,0,0) it is (1,0,0).
            var direction = (oponentFaction.MainVehicle.View.Body.position -
                             faction.MainVehicle.View.Body.position).normalized;
            var oponentPosition = oponentFaction.MainVehicle.View.Body.position;
            // A new GUID is requested from the faction's character registry before the spawn call
            // that uses it.
            var characterGuid = _battleController.Characters.GenerateGUID(faction);
            
            // Position is a plain Vector3 set in the inspector, not an FSM variable; the two
            // trailing flags are passed as false.
            _battleController.SpawnCharacter(characterGuid, faction.Id, Character.Value, Level.Value, Position, direction,
                oponentPosition, false, false);
            
            Finish();
        }
    }
}
