/*
 * A menu type with no behavior beyond ZombiesWarBasicMenu.
 */
namespace Zaltanix.ZombiesWar.Ui.Menus
{
    public class NewMatchCompletedPopup : ZombiesWarBasicMenu
    {
    }
}
