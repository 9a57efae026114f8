namespace zaltanix.ui
{
    /// <summary>
    /// A menu shown over the current main menu: MenuProvider's ShowPopup and HidePopup keep it in
    /// the menu controller's popups, apart from the main menu stack.
    /// </summary>
    public class PopupMenu : BasicMenu
    {
    }
}
