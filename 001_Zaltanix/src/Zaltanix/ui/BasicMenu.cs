using UnityEngine;

namespace zaltanix.ui
{
    /// <summary>
    /// A screen of the menu scene. Shown and hidden through the scene's MenuController, which keeps
    /// the stack of main menus; subclasses fill DoInitialize, DoShow and DoHide.
    /// </summary>
    public class BasicMenu : MonoBehaviour
    {
        [SerializeField] protected MenuController _menuController;

        private bool _isInitialized;

        public bool isVisible { get; private set; }

        /// <summary>
        /// Runs DoInitialize on every call; Show runs it once on its own if nothing did before, once the
        /// menu's parts are awake.
        /// </summary>
        public void Initialize()
        {
            _isInitialized = true;
            DoInitialize();
        }

        public void Show()
        {
            gameObject.SetActive(true);
            if (!_isInitialized)
            {
                Initialize();
            }

            isVisible = true;
            DoShow();
        }

        public void Hide()
        {
            if (!isVisible)
            {
                return;
            }

            HideNow();
        }

        public void HideNow()
        {
            isVisible = false;
            DoHide();
            gameObject.SetActive(false);
        }

        public void SetLocalPosition(Vector3 position)
        {
            transform.localPosition = position;
        }

        public virtual void OnCloseButtonClick()
        {
            GoToLastMainMenu();
        }

        public void GoToLastMainMenu()
        {
            _menuController.ShowLastMainMenu(this);
        }

        protected virtual void DoInitialize()
        {
        }

        protected virtual void DoShow()
        {
        }

        protected virtual void DoHide()
        {
        }
    }
}
