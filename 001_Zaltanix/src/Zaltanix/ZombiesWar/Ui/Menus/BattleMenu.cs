/*
 * Runs the battle overlay. Setup clears both rows of turret slots and shows them, SetFactions
 * records which faction is the player's, and the battle code then calls OnTurretDies and
 * MakeCharacterTalk. Both of those project world positions through the player faction's camera, so
 * SetFactions has to come before either of them. Slots fill in array order, so in each row the
 * first empty slot takes the next fallen turret.
 */
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.Utils.Localization;
using UnityEngine;
using Zenject;
using ZombiesWar.Ui.Widgets;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>
    /// The battle's overlay: both players' panels, the turret slots that fill as the other side's
    /// turrets fall, and the speech bubble characters talk through.
    /// </summary>
    public class BattleMenu : ZombiesWarBasicMenu
    {
        [SerializeField] private BattleInfoWidget _battleInfoWidget;
        [SerializeField] private BattleTurretSlot[] _playerTurretSlots, _enemyTurretSlots;
        [SerializeField] private MessageBubbleWidget _messageBubble;

        [Inject] private BattleController _battleController;

        private IFaction _playerFaction, _enemyFaction;

        protected override void DoInitialize()
        {
            base.DoInitialize();
            _battleInfoWidget.Initialize();
            // Each slot's Show gets a value that grows by 0.1 per index: 0, 0.1, 0.2 and so on
            // down the row.
            for (int i = 0; i < _playerTurretSlots.Length; i++)
            {
                _playerTurretSlots[i].AsEmpty();
                _playerTurretSlots[i].Show(i * 0.1f);
            }
            for (int i = 0; i < _enemyTurretSlots.Length; i++)
            {
                _enemyTurretSlots[i].AsEmpty();
                _enemyTurretSlots[i].Show(i * 0.1f);
            }
        }

        public void SetFactions(IFaction playerFaction, IFaction enemyFaction)
        {
            _playerFaction = playerFaction;
            _enemyFaction = enemyFaction;
        }

        /// <summary>
        /// A fallen turret fills the next empty slot of the side that took it down.
        /// </summary>
        public void OnTurretDies(CharacterGameplayController turret)
        {
            // A turret of the player's faction is a loss for the player, so it counts in the
            // enemy's row; any other turret counts in the player's row. The factions are compared
            // by reference.
            BattleTurretSlot[] slots = turret.Model.Faction == _playerFaction ? _enemyTurretSlots : _playerTurretSlots;
            foreach (BattleTurretSlot slot in slots)
            {
                // When every slot in the row is already filled, the turret leaves no mark.
                if (!slot.IsFilled)
                {
                    // The slot gets the turret's screen point from the player's camera, even when
                    // the slot is in the enemy's row.
                    slot.Fill(_playerFaction.Camera.WorldToScreenPoint(turret.transform.position));
                    return;
                }
            }
        }

        public void MakeCharacterTalk(int characterGuid, string messageKey, LocalizationSystem.ECategory sheet, float duration, Vector2 offset)
        {
            CharacterGameplayController character = _battleController.Characters.FindCharacterController(characterGuid);
            // If no character has this guid, the bubble stays where it last was, but the message
            // still shows.
            if (character != null)
            {
                // The offset is added after projection, so it is in screen units.
                _messageBubble.transform.position = _playerFaction.Camera.WorldToScreenPoint(character.transform.position) + (Vector3)offset;
            }

            _messageBubble.Show(messageKey, sheet, duration);
        }
    }
}
