/*
 * Lays out the cards an arena unlocks, plus its name and minimum elo. Setup returns earlier cards
 * to the pool, resolves each unlock id through the static model, and alternates the new cards
 * between an upper and a lower grid. Start caches the card holder's local position so HideCards
 * and ShowCards can slide it down and back. SetCardsInteractive reaches only the cards from the
 * latest Setup.
 */
using System.Collections.Generic;
using Zaltanix.Core.Game.Arenas;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Utils.Localization;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using zaltanix.corebase;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    public class ArenaWidget : MonoBehaviour
    {
        [Inject]
        private IGameStaticModel _gameStaticModel;

        [SerializeField]
        private LocalizedLabel nameLabel;
        [SerializeField]
        private TextMeshProUGUI eloLabel;
        [SerializeField]
        private Transform cardsParent;
        [SerializeField]
        private Transform _upperGrid;
        [SerializeField]
        private Transform _lowerGrid;
        [SerializeField]
        private ObjectPool _cardPool;
        [SerializeField]
        private Image background;
        [SerializeField]
        private GameObject lockedWidget;

        /// <summary>
        /// Set in Start; HideCards and ShowCards measure from it, so they rely on Start having run.
        /// </summary>
        private Vector3 initialCardsPosition;
        /// <summary>
        /// Cards on screen now; CleanCards frees them back to _cardPool before each new layout.
        /// </summary>
        private List<ArenaCardWidget> _cardsUsed = new List<ArenaCardWidget>();

        private void Start()
        {
            initialCardsPosition = cardsParent.transform.localPosition;
        }

        public void SetBackgroundMaterial(Material material)
        {
            background.material = material;
        }

        public void SetLocked(bool locked)
        {
            lockedWidget.SetActive(locked);
        }

        public void HideCards()
        {
            // Slides the holder 600 units below its start over 0.55 s, e.g. a start y of 0 ends at
            // -600.
            cardsParent.DOLocalMoveY(initialCardsPosition.y - 600f, 0.55f);
        }

        public void ShowCards(bool now = false)
        {
            if (now)
            {
                cardsParent.transform.localPosition = initialCardsPosition;
            }
            else
            {
                cardsParent.DOLocalMoveY(initialCardsPosition.y, 0.55f);
            }
        }

        public void Setup(ArenaStaticModel arena)
        {
            CleanCards();

            var characters = new List<ZombiesWarCharacterStaticModel>();
            for (int i = 0; i < arena.unlock_templates.Length; i++)
            {
                characters.Add((ZombiesWarCharacterStaticModel)_gameStaticModel.GetCharacter(arena.unlock_templates[i]));
            }

            for (int i = 0; i < characters.Count; i++)
            {
                ArenaCardWidget card = _cardPool.Provide<ArenaCardWidget>();
                card.Setup(characters[i]);
                _cardsUsed.Add(card);
                // Even indices go to the upper grid and odd ones to the lower, e.g. five cards put
                // 0, 2 and 4 on top and 1 and 3 below.
                card.transform.SetParent(i % 2 == 0 ? _upperGrid : _lowerGrid);
                // SetParent keeps the world transform by default, so local position and scale are
                // reset to sit in the grid cell.
                card.transform.localPosition = Vector3.zero;
                card.transform.localScale = Vector3.one;

                // The tenth card (index 9) gets a fixed GameObject name.
                if (i == 9)
                {
                    card.gameObject.name = "CharacterArenaWidget_tutorialASD";
                }
            }

            nameLabel.SetKeyAndLocalize(arena.id + "_NAME");
            // Shows the minimum elo with a plus sign, e.g. 400 becomes "+400".
            eloLabel.text = "+" + arena.min_elo;
        }

        private void CleanCards()
        {
            _cardPool.Initialize();

            if (_cardsUsed == null)
            {
                _cardsUsed = new List<ArenaCardWidget>();
            }
            else
            {
                foreach (ArenaCardWidget card in _cardsUsed)
                {
                    _cardPool.Free(card.gameObject);
                }
                _cardsUsed.Clear();
            }
        }

        public void SetCardsInteractive(bool interactive)
        {
            if (_cardsUsed == null)
            {
                return;
            }

            for (int i = 0; i < _cardsUsed.Count; i++)
            {
                _cardsUsed[i].SetInteractive(interactive);
            }
        }
    }
}
