/*
 * Shows a question whose text, button labels, optional cost and callbacks are set before it opens.
 * Each button hides the popup at once and then runs its callback if one was set; callbacks stay
 * until replaced, so a reused popup keeps earlier ones.
 */
using System;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Ui.Widgets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.ui
{
    /// <summary>
    /// A question with an accept and a cancel button, and optionally the resource cost of
    /// accepting. Either button closes it and then runs its callback.
    /// </summary>
    public class ConfirmationPopup : PopupMenu
    {
        [SerializeField] private TextMeshProUGUI _descriptionLabel;
        [SerializeField] private TextMeshProUGUI _acceptLabel;
        [SerializeField] private TextMeshProUGUI _cancelLabel;
        [SerializeField] private Button _acceptButton;
        [SerializeField] private Button _cancelButton;
        [SerializeField] private ResourceLabelWidget _resourcesWidget;

        private Action _onAccept;
        private Action _onCancel;

        protected override void DoInitialize()
        {
            base.DoInitialize();
            // Removing first leaves one listener per button even when DoInitialize runs again.
            _acceptButton.onClick.RemoveListener(OnAcceptButtonClick);
            _acceptButton.onClick.AddListener(OnAcceptButtonClick);
            _cancelButton.onClick.RemoveListener(OnCloseButtonClick);
            _cancelButton.onClick.AddListener(OnCloseButtonClick);
            // Any later DoInitialize hides the cost again, so SetResourcesData belongs after
            // initialization.
            _resourcesWidget.gameObject.SetActive(false);
        }

        public void SetAcceptCallback(Action onAccept)
        {
            _onAccept = onAccept;
        }

        public void SetCancelCallback(Action onCancel)
        {
            _onCancel = onCancel;
        }

        public void SetResourcesData(EResource resource, int amount)
        {
            _resourcesWidget.gameObject.SetActive(true);
            _resourcesWidget.Set(amount, resource, ResourceLabelWidget.EMode.Cost);
        }

        public void SetDescription(string description)
        {
            _descriptionLabel.text = description;
        }

        public void SetAcceptText(string text)
        {
            _acceptLabel.text = text;
        }

        public void SetCancelText(string text)
        {
            _cancelLabel.text = text;
        }

        /// <summary>
        /// DoInitialize does not reset the cancel button's visibility, so a hidden cancel button
        /// stays hidden on later showings.
        /// </summary>
        public void EnableCancelButton()
        {
            _cancelButton.gameObject.SetActive(true);
        }

        public void DisableCancelButton()
        {
            _cancelButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Replaces the inherited close behaviour: the cancel button and any close request only
        /// hide this popup and run the cancel callback.
        /// </summary>
        public override void OnCloseButtonClick()
        {
            // Hiding before the callback lets a callback that reopens this popup leave it shown.
            HideNow();
            if (_onCancel != null)
            {
                _onCancel();
            }
        }

        private void OnAcceptButtonClick()
        {
            HideNow();
            if (_onAccept != null)
            {
                _onAccept();
            }
        }
    }
}
