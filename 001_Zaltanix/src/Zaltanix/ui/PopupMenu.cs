namespace zaltanix.ui
{
    /// <summary>
    /// A menu shown over the current main menu, kept apart from the main menu stack: closing it
    /// hides only the popup.
    /// </summary>
    public class PopupMenu : BasicMenu
    {
        public override void OnCloseButtonClick()
        {
            Hide();
            _menuController.RemovePopup(this);
        }
    }
}
