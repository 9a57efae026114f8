using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace zaltanix.ui
{
    /// <summary>
    /// Keeps the menu scene's navigation: the main menu on screen, the stack of main menus to go
    /// back through, and the popups open over them.
    /// </summary>
    public class MenuController : MonoBehaviour
    {
        private readonly Stack<BasicMenu> _mainMenus = new Stack<BasicMenu>();
        private readonly List<PopupMenu> _popups = new List<PopupMenu>();
        private BasicMenu _currentMenu;

        public BasicMenu CurrentMenu
        {
            get { return _currentMenu; }
        }

        /// <summary>
        /// Hides the main menu on screen and shows menu in its place; with addToStack it is also
        /// the menu that the next ShowLastMainMenu goes back from.
        /// </summary>
        public void ShowMainMenu(BasicMenu menu, bool addToStack)
        {
            if (menu == null)
            {
                Debug.LogError("No menu to show");
                return;
            }

            if (_currentMenu != null && _currentMenu != menu)
            {
                _currentMenu.Hide();
            }

            _currentMenu = menu;
            if (addToStack && (_mainMenus.Count == 0 || _mainMenus.Peek() != menu))
            {
                _mainMenus.Push(menu);
            }

            menu.Show();
        }

        /// <summary>
        /// Leaves the main menu on screen for the one below it in the stack. The first menu of the
        /// stack stays: there is nothing to go back to. A menu that already gave the screen to one
        /// opened from it only leaves the stack.
        /// </summary>
        public void ShowLastMainMenu(BasicMenu closingMenu)
        {
            if (closingMenu != _currentMenu)
            {
                BasicMenu[] others = _mainMenus.Where(menu => menu != closingMenu).Reverse().ToArray();
                _mainMenus.Clear();
                foreach (BasicMenu menu in others)
                {
                    _mainMenus.Push(menu);
                }

                return;
            }

            if (_mainMenus.Count > 0 && _mainMenus.Peek() == _currentMenu)
            {
                if (_mainMenus.Count == 1)
                {
                    return;
                }

                _mainMenus.Pop();
            }

            if (_mainMenus.Count == 0)
            {
                return;
            }

            ShowMainMenu(_mainMenus.Peek(), false);
        }

        public void CloseAllNow()
        {
            CloseAllPopups(null);
            foreach (BasicMenu menu in _mainMenus)
            {
                menu.Hide();
            }

            if (_currentMenu != null)
            {
                _currentMenu.Hide();
            }

            _mainMenus.Clear();
            _currentMenu = null;
        }

        public void AddPopup(PopupMenu popup)
        {
            if (!_popups.Contains(popup))
            {
                _popups.Add(popup);
            }
        }

        public void RemovePopup(PopupMenu popup)
        {
            _popups.Remove(popup);
        }

        /// <summary>
        /// Hides every open popup but popupToKeep, which stays open and registered.
        /// </summary>
        public void CloseAllPopups(PopupMenu popupToKeep)
        {
            foreach (PopupMenu popup in _popups.ToArray())
            {
                if (popup == popupToKeep)
                {
                    continue;
                }

                popup.Hide();
                _popups.Remove(popup);
            }
        }
    }
}
