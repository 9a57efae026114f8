using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.ui
{
    /// <summary>
    /// Finds the scene's menus and loading screens by their GameObject name, shown or hidden, and
    /// keeps what it found.
    /// </summary>
    public class MenuProvider : MonoBehaviour
    {
        [SerializeField] protected MenuController _menuController;

        private readonly Dictionary<string, Component> _menus = new Dictionary<string, Component>();

        public T GetMenuNow<T>(string menuName) where T : Component
        {
            Component menu;
            // A cached menu whose object was destroyed compares equal to null in Unity, so it is
            // searched for again.
            if (!_menus.TryGetValue(menuName, out menu) || menu == null)
            {
                menu = null;
                // FindObjectsOfTypeAll also returns inactive objects, so hidden menus are found.
                // The first object with that name wins.
                foreach (T candidate in Resources.FindObjectsOfTypeAll<T>())
                {
                    if (candidate.name == menuName)
                    {
                        menu = candidate;
                        break;
                    }
                }

                if (menu == null)
                {
                    // A missing menu is not cached, so every later call searches again.
                    Debug.LogError("Menu " + menuName + " not found");
                    return null;
                }

                _menus[menuName] = menu;
            }

            // A menu cached under this name as another component type gives null here.
            return menu as T;
        }
    }
}
