/*
 * Animates a card's stats after a level-up. Setup builds one DOTween sequence. Each stat row
 * starts hidden at its previous-level value and is shown at a step of 0.1 s per index. When the
 * new level changes that stat, the row then counts up by the gain. Hiding the popup kills the
 * sequence, so none of its tweens keep running afterward.
 */
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Systems;
using Zaltanix.ZombiesWar.Ui.Widgets.Cards;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>
    /// Shown after a card levels up: each stat counts up from the old level's value by what the
    /// new level adds.
    /// </summary>
    public class LevelUpPopup : ZombiesWarBasicMenu
    {
        [SerializeField] private CardInfoWidget _cardInfoWidget;
        [SerializeField] private EStat[] _stats;
        [SerializeField] private LevelUpStatWidget[] _statWidgets;
        [SerializeField] private Button _closeButton;

        [Inject] private ZombiesWarCharacterSystem _characterSystem;

        private Sequence _sequence;

        protected override void DoInitialize()
        {
            base.DoInitialize();
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(GoToLastMainMenu);
        }

        public void Setup(string characterId, int previousLevel)
        {
            var character = _characterSystem.GetCharacterModel(characterId);
            _cardInfoWidget.UpdateCharacter(character);

            _sequence = DOTween.Sequence();
            // Stats and widgets are paired by index up to the shorter array.
            for (int i = 0; i < _statWidgets.Length && i < _stats.Length; i++)
            {
                var widget = _statWidgets[i];
                float value = _characterSystem.GetStat(characterId, previousLevel, _stats[i]);
                // This is the gain at the character's current level, which is what reaching that
                // level added.
                float delta = _characterSystem.GetStatDelta(characterId, character.Level, _stats[i]);
                widget.InitValues(_stats[i], character.FullTemplate.Type, value, 0);
                widget.Hide();
                // Insert places each row's show at an absolute time (0, 0.1, 0.2 s) so the shows
                // overlap. Append adds each count-up at the sequence's current end, so the
                // count-ups run one after another.
                _sequence.Insert(i * 0.1f, widget.ShowAnimated());
                // A stat the new level leaves unchanged gets no count-up.
                if (delta != 0)
                {
                    _sequence.Append(widget.ApplyDeltaAnimated(value, delta));
                }
            }
            _sequence.Play();
        }

        protected override void DoHide()
        {
            // _sequence is null until Setup has run at least once.
            if (_sequence != null)
            {
                _sequence.Kill();
            }
            base.DoHide();
        }
    }
}
