using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.ZombiesWar.Ui
{
    /// <summary>
    /// The main menu's way to the offer popup. It stays active in the menu; DoShow and DoHide show
    /// or hide its content.
    /// </summary>
    public class OfferButton : MonoBehaviour
    {
        [SerializeField] private GameObject _content;
        [SerializeField] private Button _button;

        private void Awake()
        {
            _button.onClick.AddListener(OnClick);
        }

        public void DoShow()
        {
            _content.SetActive(true);
        }

        public void DoHide()
        {
            _content.SetActive(false);
        }

        private void OnClick()
        {
            ZombiesWarMenuProvider.Instance.TransitionTo(ZombiesWarMenuProvider.MenuType.OfferPopup);
        }
    }
}
