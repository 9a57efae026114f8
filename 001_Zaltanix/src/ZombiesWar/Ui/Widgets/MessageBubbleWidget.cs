/*
 * Shows a localized message bubble for a set time: Show sets the label, then a DOTween sequence
 * turns the animator's IsVisible flag on, waits duration seconds and turns it off.
 */
using Zaltanix.ZombiesWar.Utils.Localization;
using DG.Tweening;
using UnityEngine;

namespace ZombiesWar.Ui.Widgets
{
    public class MessageBubbleWidget: MonoBehaviour
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private LocalizedLabel _messageLabel;

        private Sequence _sequence;


        public void Show(string localizationKey, LocalizationSystem.ECategory category, float duration)
        {
            _messageLabel.category = category;
            _messageLabel.key = localizationKey;
            _messageLabel.Localize();

            // A running bubble is completed without callbacks, so its hide step is skipped and the
            // new sequence restarts the timer on a bubble that stays visible.
            if (_sequence != null && !_sequence.IsComplete())
            {
                _sequence.Complete(false);
            }

            var sequence = DOTween.Sequence();
            _sequence = sequence;
            sequence.AppendCallback(() => _animator.SetBool("IsVisible", true));
            sequence.AppendInterval(duration);
            sequence.AppendCallback(() => _animator.SetBool("IsVisible", false));
            sequence.Play();
        }
    }
}
