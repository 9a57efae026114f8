/*
 * Two actions that steer the battle deck during the tutorial: one tells it to play the card in a
 * given hand slot at a fixed world position, the other removes that override. Both receive the
 * BattleController through Zenject method injection before OnEnter, and both finish immediately.
 */
using zaltanix.core.model.character;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Settings;
using DG.Tweening;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
    [ActionCategory("Zaltanix/Tutorial")]
    public class ForceNextPlayPosition : FsmStateAction
    {
        /// <summary>
        /// The enum order is the slot index passed to the deck, so Slot1 is 0 and Slot4 is 3.
        /// </summary>
        public enum ECardSlot
        {
            Slot1, Slot2, Slot3, Slot4
        }
        
        public ECardSlot CardSlot;
        
        public FsmVector3 WorldPosition;
        
        private BattleController _battleController;

        [Inject]
        public void InjectDependencies(BattleController battleController)
        {
            _battleController = battleController;
        }
        
        public override void OnEnter()
        {
            // For example, CardSlot Slot3 with WorldPosition (2,0,5) forces the next play from
            // slot index 2 to land at (2,0,5).
            _battleController.Deck.ForceNextPlayPosition((int)CardSlot, WorldPosition.Value);
            Finish();
        }
    }
    
    [ActionCategory("Zaltanix/Tutorial")]
    public class ClearForceNextPlayPosition : FsmStateAction
    {
        public ForceNextPlayPosition.ECardSlot CardSlot;
        
        private BattleController _battleController;

        [Inject]
        public void InjectDependencies(BattleController battleController)
        {
            _battleController = battleController;
        }
        
        public override void OnEnter()
        {
            // Uses the same enum, so clearing Slot3 removes the override set for index 2.
            _battleController.Deck.ClearForceNextPlayPosition((int)CardSlot);
            Finish();
        }
    }
}
