using System;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Quest = Zaltanix.Core.Game.Base.Model.Quests.Quest;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    /// <summary>
    /// A class emulation a milestone progress ticks UI element. It keeps the
    /// information regarding the quest progress, the milestone animations and
    /// sounds.
    /// </summary>
    public class LevelMilestoneWidget : MonoBehaviour
    {
        #region Type Definitions

        /// <summary>
        /// All the phases available through displaying this UI controller.
        /// </summary>
        [Serializable]
        enum EPhase
        {
            NotCompleted,
            AlreadyCompleted,
            Complete
        }

        /// <summary>
        /// Settings for a specific phase of milestone completion.
        /// 
        /// Note: would be better to use scriptable objects instead of this
        /// structure but no way to reference a single SO as a component on a
        /// component in the inspector.
        /// </summary>
        [Serializable]
        struct PhaseSetting
        {
            /// <summary>
            /// What phase does the setting belong to.
            /// </summary>
            public EPhase Phase;
            
            /// <summary>
            /// What sound is played.
            /// </summary>
            public string Sound;

            /// <summary>
            /// What particle system is played, if any.
            /// </summary>
            public ParticleSystem Particles;


            /// <summary>
            /// How big we expect the ticks outer area to be after the change.
            /// </summary>
            [Space]
            public Vector3 TickAreaSize;

            /// <summary>
            /// When does the tick area start growing.
            /// </summary>
            public float TickResizeStart;

            /// <summary>
            /// How long does the tick area grow for.
            /// </summary>
            public float TickResizeDuration;
            
            /// <summary>
            /// How does the ease work.
            /// </summary>
            public Ease TickResizeEase;

            /// <summary>
            /// The color of the area transitions. Might be transparent to fade
            /// out.
            /// </summary>
            [Space]
            public Color TickAreaColor;

            /// <summary>
            /// When does the tick color blend start.
            /// </summary>
            public float TickColorBlendStart;

            /// <summary>
            /// How long does the blend last.
            /// </summary>
            public float TickColorBlendDuration;
            
            /// <summary>
            /// How does the ease work.
            /// </summary>
            public Ease TickColorBlendEase;

            
            /// <summary>
            /// How visible the internal tick is going to be. Might be zero to
            /// hide it.
            /// </summary>
            [Space] 
            public float TickFill;

            /// <summary>
            /// When does the tick fill animation start.
            /// </summary>
            public float TickFillStart;
            
            /// <summary>
            /// How long does the tick fill animation take to finish.
            /// </summary>
            public float TickFillDuration;
            
            /// <summary>
            /// How does the ease work.
            /// </summary>
            public Ease TickFillEase;

            /// <summary>
            /// Should we even hided the rewards box or not.
            /// </summary>
            [Space]
            public bool ShowRewards;
            
            /// <summary>
            /// How big we expect the rewards outer area to be after the change.
            /// </summary>
            public Vector3 RewardsAreaSize;

            /// <summary>
            /// When does the reward area resize start.
            /// </summary>
            public float RewardsResizeStart;
            
            /// <summary>
            /// How long does the rewards area grow for.
            /// </summary>
            public float RewardsResizeDuration;
            
            /// <summary>
            /// How does the ease work.
            /// </summary>
            public Ease RewardsResizeEase;
        }
        #endregion

        #region Serialized Properties

        /// <summary>
        /// Scene references that Associate and the phase animations write to; none of them are
        /// checked for null.
        /// </summary>
        [Header("References")]
        [SerializeField] TextMeshProUGUI _levelLabel;
        [Space]
        [SerializeField] GameObject _rewardContainer;
        [SerializeField] Image _rewardIcon;
        [SerializeField] TextMeshProUGUI _rewardAmountLabel;
        [Space]
        [SerializeField] GameObject _tickArea;
        [SerializeField] Image _tickAreaBackground;
        [SerializeField] Image _completedTick;

        #endregion
        #region Dependencies

        IAssetProvider _assetProvider;
        AudioSystem _audioSystem;

        #endregion
        #region Parameters
        
        /// <summary>
        /// The settings applied for each phase.
        /// </summary>
        [SerializeField] PhaseSetting[] _phases;
        
        #endregion

        #region Interface

        /// <summary>
        /// A flag telling whether the milestone is completed or not. It keeps
        /// the last reached value, i.e. when hiding the milestone its value is
        /// kept but not reset.
        /// </summary>
        public bool IsCompleted { get; private set; }

        /// <summary>
        /// How much levels are expected to be completed.
        /// </summary>
        public int Level { get; private set; }

        /// <summary>
        /// An identifier of the resource guarding the prize.
        /// </summary>
        public string Reward { get; private set; }
        
        /// <summary>
        /// An amount of needed resource.
        /// </summary>
        public int RewardAmount { get; private set; }

        #endregion

        #region Dependency injection

        /// <summary>
        /// Zenject calls this before the widget is used; Associate and every phase change rely on
        /// the asset provider and audio system set here.
        /// </summary>
        [Inject]
        public void InjectDependencies(AudioSystem audioSystem, IAssetProvider assetProvider)
        {
            _assetProvider = assetProvider;
            _audioSystem = audioSystem;
        }

        #endregion
        #region Public Behaviour

        /// <summary>
        /// Assigns info to the UI elements to show. Does not set phases
        /// completion state. Allows assigning different reward quests to a
        /// single controller instance.
        /// </summary>
        /// <param name="quest">a specific milestone quest to apply</param>
        public void Associate(Quest quest)
        {
            // The quest target is stored one lower than given and the label adds the one back, so
            // a target of 5 keeps Level at 4 and shows "5".
            Level = quest.GetTargetValue(0) - 1;
            Reward = quest.GetResourceRewardId(0);
            RewardAmount = quest.GetResourceRewardAmount(0);
            
            _levelLabel.text = (Level + 1).ToString();
            // The reward identifier doubles as the sprite name looked up through the asset
            // provider.
            _rewardIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(Reward);
            _rewardAmountLabel.text = RewardAmount.ToDotSeparated();
        }
        
        /// <summary>
        /// Sets the current milestone as not completed. The tick area color and
        /// the first tick looks appropriate for this. Does nothing if the
        /// milestone is not completed.
        /// </summary>
        public void AsNotCompleted()
        {
            // The completion flag is the only guard; the widget starts out not completed, so
            // calling this first plays no animation and leaves the visuals as they are in the
            // scene.
            if (!IsCompleted)
            {
                return;
            }

            Apply(EPhase.NotCompleted);
            
            // The flag is changed straight away while the animation is still playing, so a later
            // call sees the new state at once.
            IsCompleted = false;
        }
        
        /// <summary>
        /// Sets the tick in the completed state as if it was already completed
        /// before by some unknown reason. Does nothing if the milestone is
        /// already completed.
        /// </summary>
        public void AsCompleted()
        {
            // The already-completed and just-completed phases both end with the flag set, so only
            // one of them can run until AsNotCompleted clears the flag.
            if (IsCompleted)
            {
                return;
            }
            
            Apply(EPhase.AlreadyCompleted);

            IsCompleted = true;
        }

        /// <summary>
        /// Sets the tick in the completed state as if it was completed just
        /// now. Does nothing if the milestone is already completed.
        /// </summary>
        public void Complete()
        {
            if (IsCompleted)
            {
                return;
            }
            
            Apply(EPhase.Complete);

            IsCompleted = true;
        }

        #endregion

        /// <summary>
        /// Returns the first setting with a matching phase, so a duplicate entry after it is never
        /// used. With no match it returns a default setting: null sound and particles, zero scale,
        /// a colour with every channel zero, zero fill and rewards hidden, which shrinks and hides
        /// the milestone.
        /// </summary>
        PhaseSetting FindSetting(EPhase phase)
        {
            foreach (var setting in _phases)
            {
                if (setting.Phase == phase)
                {
                    return setting;
                }
            }

            return default(PhaseSetting);
        }
        
        void Apply(EPhase phase)
        {
            var setting = FindSetting(phase);
            
            Apply(setting);
        }
        
        void Apply(PhaseSetting setting)
        {
            // The whole phase runs as one DOTween sequence built fresh per call; an earlier
            // sequence is not killed, so a quick second state change can leave two sequences
            // tweening the same targets at once.
            var sequence = DOTween.Sequence();

            // The sound callback sits at time zero, so it fires as soon as the sequence starts
            // playing.
            sequence.AppendCallback(() => _audioSystem.Play(setting.Sound));
            
            // Appended rather than inserted, so the tick scale always starts at zero and ignores
            // TickResizeStart; the end of this tween sets where the next appended step lands.
            sequence.Append(_tickArea.transform
                .DOScale(setting.TickAreaSize, setting.TickResizeDuration)
                .SetEase(setting.TickResizeEase)
            );
            
            // Appended after the scale tween, so particles start only once the tick area reaches
            // its new size, e.g. after 0.3 seconds when TickResizeDuration is 0.3.
            sequence.AppendCallback(() =>
            {
                if (setting.Particles != null)
                {
                    setting.Particles.Play();
                }
            });

            // Inserted at an absolute time on the sequence, so the colour blend can overlap the
            // resize; it does not wait for the appended steps.
            sequence.Insert(setting.TickColorBlendStart, _tickAreaBackground
                .DOColor(setting.TickAreaColor, setting.TickColorBlendDuration)
                .SetEase(setting.TickColorBlendEase)
            );
            
            // Also placed at an absolute time. TickFill is an Image fill amount, so zero hides the
            // inner tick and one shows it whole.
            sequence.Insert(setting.TickFillStart, _completedTick
                .DOFillAmount(setting.TickFill, setting.TickFillDuration)
                .SetEase(setting.TickFillEase)
            );

            if (setting.ShowRewards)
            {
                // The container is activated at the moment its resize starts rather than straight
                // away, so a hidden box stays hidden until its grow animation begins.
                sequence.InsertCallback(setting.RewardsResizeStart, () =>
                    _rewardContainer.SetActive(true)
                );
                
                sequence.Insert(setting.RewardsResizeStart, _rewardContainer.transform
                    .DOScale(setting.RewardsAreaSize, setting.RewardsResizeDuration)
                    .SetEase(setting.RewardsResizeEase)
                );
            }
            else
            {
                // When rewards are not shown the container is hidden straight away instead of at a
                // time in the sequence, and no scale tween is added for it.
                _rewardContainer.SetActive(false);
            }
            
            sequence.Play();
        }
    }
}
