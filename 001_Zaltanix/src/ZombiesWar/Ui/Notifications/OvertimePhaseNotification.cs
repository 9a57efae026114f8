/*
 * Slide-in banner for a timed phase. Show plays the configured sound, moves the panel to anchor
 * zero over the transition time, holds it until the given duration has passed since the start, and
 * then hides it through OnComplete. Hide moves the panel vertically by the transition distance.
 * Initialize runs once, caches the RectTransform and puts the panel in its hidden place.
 */
using Zaltanix.Core.Game.Audio;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace ZombiesWar.Ui.Notifications
{
    public class OvertimePhaseNotification : MonoBehaviour, Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, Zenject.IInitializable
    {
        [SerializeField]
        [Header("Animation")]
        private float _transitionDistance;

        [SerializeField]
        private float _transitionDuration;

        [SerializeField]
        private Ease _transitionEase;

        [SerializeField]
        [Header("Audio")]
        private string _sound;

        private RectTransform _rectTransform;
        private AudioSystem _audioSystem;

        [Inject]
        public void InjectDependencies(AudioSystem audioSystem)
        {
            this._audioSystem = audioSystem;
        }

        public bool IsInitialized { get; private set; }
        public bool IsVisible { get; private set; }

        public void Initialize()
        {
            if (IsInitialized) return;

            this._rectTransform = GetComponent<RectTransform>();

            IsVisible = true;
            // IsVisible starts as true so this Hide passes its guard and slides the panel out of
            // view.
            Hide();

            IsInitialized = true;
        }

        public void Show(float duration)
        {
            if (IsVisible) return;

            var all = DOTween.Sequence();

            all.AppendCallback(() => { this._audioSystem.Play(_sound); });
            all.Append(this._rectTransform.DOAnchorPos(Vector3.zero, this._transitionDuration)
                          .SetEase(this._transitionEase));

            // The duration includes the slide-in. With a duration of 4 and a transition of 1 the
            // hold is 3 s, so Hide starts 4 s after Show.
            all.AppendInterval(duration - this._transitionDuration);
            all.OnComplete(Hide);
            all.Play();

            // Set after the sequence is built. The Hide run on completion flips it back, so Show
            // can run again.
            IsVisible = true;
        }

        public void Hide()
        {
            if (!IsVisible) return;

            this._rectTransform.DOAnchorPosY(this._transitionDistance, this._transitionDuration)
                .SetEase(this._transitionEase);

            IsVisible = false;
        }
    }
}
