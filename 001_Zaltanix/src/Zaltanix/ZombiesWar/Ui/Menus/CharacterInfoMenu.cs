/*
 * Shows one character card with its stats and offers to level it up. SetCharacter stores the
 * template id, and Refresh fills the card and the stat rows. An owned character shows its own
 * model and level; one the player lacks shows its template at level 0. The improve button asks the
 * character system for a level-up behind the loading menu, then refreshes and opens LevelUpPopup
 * with the level from before the upgrade.
 */
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Systems;
using Zaltanix.ZombiesWar.Ui.Widgets.Cards;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>
    /// One card in full: its stats with what the next level adds, and the level-up when the player
    /// holds the fragments for it.
    /// </summary>
    public class CharacterInfoMenu : ZombiesWarBasicMenu
    {
        [SerializeField] private CardInfoWidget _cardInfoWidget;
        /// <summary>
        /// _stats and _statWidgets are paired by index. Entries past the shorter array's length are
        /// ignored.
        /// </summary>
        [SerializeField] private EStat[] _stats;
        [SerializeField] private LevelUpStatWidget[] _statWidgets;
        [SerializeField] private Button _closeButton, _improveButton;

        [Inject] private ZombiesWarCharacterSystem _characterSystem;

        private string _characterId;

        protected override void DoInitialize()
        {
            base.DoInitialize();
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(GoToLastMainMenu);
            _improveButton.onClick.RemoveAllListeners();
            _improveButton.onClick.AddListener(OnImproveButtonClick);
        }

        public void SetCharacter(string templateId)
        {
            _characterId = templateId;
            Refresh();
        }

        private void Refresh()
        {
            ZombiesWarCharacterStaticModel template = _characterSystem.GetCharacterTemplate(_characterId);
            ZombiesWarCharacterModel character = _characterSystem.GetCharacterModel(_characterId);
            // Level 0 stands for a character the player does not own, and its stats are read at
            // that level.
            int level = 0;
            if (character != null)
            {
                level = character.Level;
                _cardInfoWidget.UpdateCharacter(character);
            }
            else
            {
                _cardInfoWidget.UpdateTemplate(template);
            }

            for (int i = 0; i < _statWidgets.Length && i < _stats.Length; i++)
            {
                // Each row gets the stat at the current level. It also gets the gain of the next
                // level, but only for an owned character that can level up; otherwise it gets 0.
                // For example, at level 3 the gain is GetStatDelta(id, 4, stat).
                _statWidgets[i].InitValues(_stats[i], template.Type,
                    _characterSystem.GetStat(_characterId, level, _stats[i]),
                    character != null && _characterSystem.CanLevelUp(_characterId) ? _characterSystem.GetStatDelta(_characterId, level + 1, _stats[i]) : 0);
            }

            // The button follows CanLevelUp; the click handler checks it again before acting.
            _improveButton.interactable = _characterSystem.CanLevelUp(_characterId);
        }

        private void OnImproveButtonClick()
        {
            if (!_characterSystem.CanLevelUp(_characterId))
            {
                return;
            }

            // Read before LevelUp so the popup can count up from the old level's values.
            int previousLevel = _characterSystem.GetCharacterModel(_characterId).Level;
            MenuProvider.ShowLoadingMenu();
            _characterSystem.LevelUp(_characterId, (call, succeed) =>
            {
                // The loading menu is hidden on both outcomes. On failure nothing is refreshed and
                // no popup opens.
                MenuProvider.HideLoadingMenu();
                if (!succeed)
                {
                    return;
                }

                // Refreshed before the transition, so this menu already shows the new level.
                Refresh();
                LevelUpPopup popup = MenuProvider.TransitionTo(ZombiesWarMenuProvider.MenuType.LevelUpPopup) as LevelUpPopup;
                popup.Setup(_characterId, previousLevel);
            });
        }
    }
}
