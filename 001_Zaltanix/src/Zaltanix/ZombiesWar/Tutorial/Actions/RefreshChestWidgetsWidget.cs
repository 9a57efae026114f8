/*
 * Gets the MainMenu from ZombiesWarMenuProvider by the name "MainMenu", asks it to refresh its
 * chest inventory widget and finishes in the same frame.
 */
using ZaltanixAddons;
using UnityEngine;
using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Ui;
using Zaltanix.ZombiesWar.Ui.Menus;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
    [ActionCategory("Zaltanix/Tutorial")]
    [Tooltip("Wait for tutorial event")]
    public class RefreshChestWidgetsWidget : FsmStateAction
    {

        public override void OnEnter()
        {
            MainMenu menu = ZombiesWarMenuProvider.Instance.GetMenuNow<MainMenu>("MainMenu");
            menu.RefreshChestInventoryWidget();
            Finish();
        }
    }
}
