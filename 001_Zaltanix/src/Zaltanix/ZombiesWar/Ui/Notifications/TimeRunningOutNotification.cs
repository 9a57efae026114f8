/*
 * Countdown banner for the end of a battle. While the banner is visible, each Tick reads the
 * battle controller's remaining time and rounds it up to whole seconds. Whenever that number
 * changes, it plays a tick sound, writes the number and pops the label to an oversize scale and
 * back to 1. Show slides the panel to anchor zero and Hide shifts it vertically by the transition
 * distance, and IsVisible turns repeated calls into no-ops. Initialize has to run first, because
 * it fetches the RectTransform that every slide uses.
 */
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.Core.Game.Audio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Notifications
{
    public class TimeRunningOutNotification : MonoBehaviour, global::Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, Zenject.IInitializable
    {
        [SerializeField]
        [Header("References")]
        private TextMeshProUGUI _counterLabel;

        [SerializeField]
        [Header("Animation")]
        private float _transitionDistance;

        [SerializeField]
        private float _transitionDuration;

        [SerializeField]
        private Ease _transitionEase;

        [Space]
        [SerializeField]
        private Vector3 _countdownOversize;

        [SerializeField]
        private float _countdownOversizeDuration;

        [SerializeField]
        private Ease _countdownOversizeEase;

        [Space]
        [SerializeField]
        private float _countdownResizeDuration;

        [SerializeField]
        private Ease _countdownResizeEase;

        [SerializeField]
        [Header("Audio")]
        private string _secondElapsedSound;

        private RectTransform _rectTransform;

        private BattleController _battleController;
        private AudioSystem _audioSystem;
        /// <summary>
        /// The last whole second shown. It starts at 0, so a first Tick reading 0 triggers nothing,
        /// while any other value triggers the pop.
        /// </summary>
        private int _currentSecondsRemaining;

        [Inject]
        public void InjectDependencies(BattleController battleController, AudioSystem audioSystem)
        {
            this._battleController = battleController;
            this._audioSystem = audioSystem;
        }

        public bool IsVisible { get; private set; }
        public bool IsInitialized { get; private set; }

        public void Initialize()
        {
            // Runs only once, even though both IInitializable interfaces reach this method.
            if (IsInitialized) return;

            this._rectTransform = GetComponent<RectTransform>();
            this._currentSecondsRemaining = 0;

            // Forced to true so the following Hide passes its guard and actually moves the panel
            // to its hidden position.
            IsVisible = true;
            Hide();

            IsInitialized = true;
        }

        public void Show()
        {
            if (IsVisible) return;

            var all = DOTween.Sequence();
            all.Append(this._rectTransform.DOAnchorPos(Vector3.zero, this._transitionDuration))
               .SetEase(this._transitionEase);

            all.Play();

            IsVisible = true;
        }

        public void Hide()
        {
            if (!IsVisible) return;

            // Moves only Y and keeps X, while Show moves both axes to zero.
            this._rectTransform.DOAnchorPosY(this._transitionDistance, this._transitionDuration)
                .SetEase(this._transitionEase);

            IsVisible = false;
        }

        public void Tick(double time, float deltaTime)
        {
            if (!IsVisible) return;

            // CeilToInt keeps showing 1 until the time reaches 0: 0.4 s shows 1. Negative time is
            // clamped to 0.
            int seconds = Mathf.CeilToInt(this._battleController.RemainingTime);
            seconds = Mathf.Max(0, seconds);

            if (seconds != this._currentSecondsRemaining)
            {
                this._currentSecondsRemaining = seconds;
                OnRemainingTimeChanges(seconds);
            }
        }

        private void OnRemainingTimeChanges(int remainingSeconds)
        {
            // Builds a new sequence for each changed second. The sound and text change in its
            // first callback, just before the scale-up and scale-back steps.
            var all = DOTween.Sequence();

            all.AppendCallback(() =>
            {
                this._audioSystem.Play(_secondElapsedSound);
                this._counterLabel.text = remainingSeconds.ToString();
            });

            all.Append(
                this._counterLabel.transform.DOScale(this._countdownOversize, this._countdownOversizeDuration)
                    .SetEase(this._countdownOversizeEase)
            );

            all.Append(
                this._counterLabel.transform.DOScale(Vector3.one, this._countdownResizeDuration)
                    .SetEase(this._countdownResizeEase)
            );

            all.Play();
        }
    }
}
