using System.Collections.Generic;
using zaltanix.corebase;
using Zaltanix.ZombiesWar.Ui.Widgets;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>
    /// The menu scene's home screen: the player's chest slots, the mission widget, the quest chest
    /// and the way into the arena.
    /// </summary>
    public class MainMenu : ZombiesWarBasicMenu
    {
        [SerializeField] private ChestWidget[] _chestWidgets;
        [SerializeField] private GameObject _missionWidget;
        [SerializeField] private TimeChest _timeChest;

        [Inject] private ChestWarehouse _chestWarehouse;

        protected override void DoShow()
        {
            base.DoShow();
            RefreshChestInventoryWidget();
            _timeChest.Init();
        }

        /// <summary>
        /// Puts the player's chests in the slots in the order the warehouse holds them; the slots
        /// left over show as free.
        /// </summary>
        public void RefreshChestInventoryWidget()
        {
            List<ChestModel> chests = new List<ChestModel>(_chestWarehouse);
            for (int i = 0; i < _chestWidgets.Length; i++)
            {
                _chestWidgets[i].ChestSlotIndex = i.ToString();
                _chestWidgets[i].UpdateView(i < chests.Count ? chests[i] : null);
            }
        }

        public void ShowMissionWidget()
        {
            _missionWidget.SetActive(true);
        }

        /// <summary>
        /// The battle button's handler: opens the arena and starts looking for a rival at once.
        /// </summary>
        public void GoFightNetwork()
        {
            ArenaMenu arenaMenu = MenuProvider.TransitionTo(ZombiesWarMenuProvider.MenuType.ArenaMenu) as ArenaMenu;
            arenaMenu.PlayNetwork();
        }
    }
}
