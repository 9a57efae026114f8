namespace Zaltanix.ZombiesWar.Ui.Menus
{
    public class ChapterSelectionMenu : ZombiesWarBasicMenu
    {
    }
}
