/*
 * Notification that slides in for a given time and then slides out on its own. Show plays the
 * sound, moves the panel to anchor zero, waits out the rest of the duration and calls Hide when
 * the sequence completes. Hide shifts the panel vertically by the transition distance. Initialize
 * runs once, caches the RectTransform and forces the hidden position, and IsVisible makes repeated
 * Show or Hide calls no-ops.
 */
using Zaltanix.Core.Game.Audio;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace zaltanix.ui.Notifications
{
    public class DoubleResourcesPhaseNotification : MonoBehaviour, Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, Zenject.IInitializable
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

            // Set to true so the following Hide isn't skipped by its guard.
            IsVisible = true;
            Hide();

            IsInitialized = true;
        }

        public void Show(float duration)
        {
            if (IsVisible) return;

            var all = DOTween.Sequence();
            all.AppendCallback(() => { this._audioSystem.Play(_sound); });
            all.Append(this._rectTransform.DOAnchorPos(Vector3.zero, this._transitionDuration))
               .SetEase(this._transitionEase);
            // The slide-in counts toward the duration. With a duration of 3 and a transition of
            // 0.5, the panel stays 2.5 s after arriving, and the hide slide then adds another 0.5
            // s.
            all.AppendInterval(duration - this._transitionDuration);
            all.OnComplete(Hide);
            all.Play();

            // The Hide run on completion sets this back to false, which lets a later Show run
            // again.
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
