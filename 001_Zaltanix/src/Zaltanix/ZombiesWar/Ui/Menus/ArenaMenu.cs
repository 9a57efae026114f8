/*
 * Lists every arena sorted by variant, lets the player page through them with the arrow buttons
 * and starts a match search in the player's own arena. The static flag survives between menu
 * instances and is read once on each show and then cleared, so a forced arena applies to a single
 * return. Play opens the search panel, disables Play and hides Cancel. The matchmaking callbacks
 * then show Cancel, hide it again when a rival is found, or restore Play when the search is
 * cancelled.
 */
using System.Collections.Generic;
using Zaltanix.Core.Game.Arenas;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.User;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using ZombiesWar.Systems;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>
    /// Shows the arenas one at a time, starting at the player's own, and starts the arena match
    /// search; the matchmaking events then drive the search panel.
    /// </summary>
    public class ArenaMenu : ZombiesWarBasicMenu
    {
        /// <summary>
        /// Set when another menu opens from an arena card, so coming back shows that same arena
        /// and not the player's own.
        /// </summary>
        private static bool _forzedArenaIndex;

        [SerializeField] private ArenaWidget _arenaWidget;
        [SerializeField] private Button _closeButton, _playButton, _cancelButton, _previousArenaButton, _nextArenaButton;
        [SerializeField] private GameObject _searchingPanel;

        [Inject] private BattleSystem _battleSystem;
        [Inject] private ZombiesWarUserController _userController;
        [Inject] private ZombieWarGameStaticModel _staticModel;

        private readonly List<ArenaStaticModel> _arenas = new List<ArenaStaticModel>();
        private int _arenaIndex;

        public static void SetForzedArenaIndex()
        {
            _forzedArenaIndex = true;
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();
            // Listeners are cleared before adding, so initializing again does not attach duplicate
            // handlers.
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(GoToLastMainMenu);
            _playButton.onClick.RemoveAllListeners();
            _playButton.onClick.AddListener(PlayNetwork);
            _cancelButton.onClick.RemoveAllListeners();
            _cancelButton.onClick.AddListener(OnCancelButtonClick);
            _previousArenaButton.onClick.RemoveAllListeners();
            _previousArenaButton.onClick.AddListener(() => ShowArena(_arenaIndex - 1));
            _nextArenaButton.onClick.RemoveAllListeners();
            _nextArenaButton.onClick.AddListener(() => ShowArena(_arenaIndex + 1));

            _arenas.Clear();
            foreach (string arenaId in _staticModel.Arenas)
            {
                _arenas.Add(_staticModel.GetArena(arenaId));
            }
            // Sorts in ascending order of variant, so the list index follows the variant order.
            _arenas.Sort((a, b) => a.variant - b.variant);
        }

        protected override void DoShow()
        {
            base.DoShow();
            _searchingPanel.SetActive(false);
            // Without the flag, the player's arena variant is used as the list index.
            ShowArena(_forzedArenaIndex ? _arenaIndex : _userController.GetCurrentArenaVariant());
            _forzedArenaIndex = false;
        }

        private void ShowArena(int index)
        {
            // Clamping keeps the arrows in range: with three arenas, index -1 becomes 0 and index
            // 3 becomes 2; at least one arena is needed.
            _arenaIndex = Mathf.Clamp(index, 0, _arenas.Count - 1);
            _previousArenaButton.gameObject.SetActive(_arenaIndex > 0);
            _nextArenaButton.gameObject.SetActive(_arenaIndex < _arenas.Count - 1);
            _arenaWidget.Setup(_arenas[_arenaIndex]);
            // Arenas past the player's own are shown as locked.
            _arenaWidget.SetLocked(_arenaIndex > _userController.GetCurrentArenaVariant());
            _arenaWidget.ShowCards();
        }

        /// <summary>
        /// Looks for a rival in the player's own arena, whichever arena is on screen.
        /// </summary>
        public void PlayNetwork()
        {
            // The player's variant is used directly as a list index, so it must fall within the
            // sorted list.
            string arenaId = _arenas[_userController.GetCurrentArenaVariant()].id;
            _searchingPanel.SetActive(true);
            _playButton.interactable = false;
            // Cancel stays hidden until ShowCancelButton is called.
            _cancelButton.gameObject.SetActive(false);
            _battleSystem.BattleArenaMatch(arenaId, _userController.GetCurrentArenaScene(arenaId));
        }

        public void OnMatchCreated()
        {
            _searchingPanel.SetActive(true);
        }

        public void ShowCancelButton()
        {
            _cancelButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Too late to cancel: the match starts.
        /// </summary>
        public void OnRivalFound()
        {
            _cancelButton.gameObject.SetActive(false);
        }

        public void OnCancelled()
        {
            _searchingPanel.SetActive(false);
            _playButton.interactable = true;
        }

        private void OnCancelButtonClick()
        {
            _cancelButton.gameObject.SetActive(false);
            // Hides Cancel at once; the panel closes and Play comes back only when OnCancelled
            // runs.
            MultiplayerMachine.instance.CancelSearch();
        }
    }
}
