/*
 * Popup that animates the player's level-up across a horizontal row of milestone widgets, one per
 * quest in a configured quest group, then claims completed quests and reveals the close button. On
 * show it fills the row from an object pool and animates from one level below the player's current
 * level up to the current level. It first marks widgets at or below the start level as completed
 * and snaps the scroll and slider to the start. A single DOTween sequence then drives the slider
 * fill, rising-pitch sounds, milestone completions, the scroll, the claim and the close button in
 * timed order. Hiding clears the widgets, disposes the pool and notifies the tutorial over the
 * message bus.
 */
using System;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Ui.Widgets;
using zaltanix.coreserver.calls.quests;
using zaltanix.tutorial;
using zaltanix.ui;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    public class UserLevelUpPopup : PopupMenu
    {
        [SerializeField]
        [Header("Parameters")]
        private string _questsGroupId;

        [SerializeField]
        [Header("References")]
        private ObjectPool _levelsPool;

        [SerializeField]
        private ScrollRect _scrollArea;

        [SerializeField]
        private Slider _progressSlider;

        [SerializeField]
        private TMPro.TextMeshProUGUI _levelLabel;

        [SerializeField]
        private Button _closeButton;

        [SerializeField]
        private ParticleSystem _levelUpExplosion;

        [SerializeField]
        [Header("Animations")]
        private float _sliderFillDuration;

        [SerializeField]
        private float _scrollDelay;

        [SerializeField]
        private float _milestoneCompleteDelay;

        [SerializeField]
        [Header("Audio")]
        private string _barFillSound;

        /// <summary>
        /// Fill clips per level gained. LevelUp adds one more clip, so at least one always plays.
        /// </summary>
        [SerializeField]
        [Range(0, 20)]
        private int _barFillSoundsPerLevel;

        /// <summary>
        /// Pitch added on top of 1 across the fill clips. The last clip lands just under 1 plus
        /// this value.
        /// </summary>
        [SerializeField]
        [Range(0, 2)]
        private float _barFillSoundFinalPitch;

        [Inject]
        private IMessageBus bus;

        private QuestsSystem _questsSystem;
        /// <summary>
        /// The local player's model, injected by id. Its main player level sets the animated range
        /// on show.
        /// </summary>
        private ZombiesWarGameDynamicModel _gameDynamicModel;
        private AudioSystem _audioSystem;

        /// <summary>
        /// Widgets in quest-group order, created on first show with the group's quest count. Slider
        /// values and scroll targets are positions in this array, not levels. It is cleared on hide
        /// and refilled on the next show.
        /// </summary>
        private Zaltanix.ZombiesWar.Utils.Data.FixedArray<LevelMilestoneWidget> _widgets;

        /// <summary>
        /// Positions of the start and end widgets, found by matching each widget's Level.
        /// </summary>
        private int _fromWidgetIndex;
        private int _toWidgetIndex;
        private int _totalQuestsCount;
        private int _fromLevel;
        private int _toLevel;

        [Inject]
        public void InjectDependencies(QuestsSystem questsSystem, AudioSystem audioSystem, [Inject(Id = "localplayer")] ZombiesWarGameDynamicModel gameDynamicModel)
        {
            this._questsSystem = questsSystem;
            this._gameDynamicModel = gameDynamicModel;
            this._audioSystem = audioSystem;
        }

        protected override void DoInitialize()
        {
        }

        protected override void DoShow()
        {
            base.DoShow();

            PlaceLevelWidgets();

            // Clamped at 0, so a level-0 player animates from 0 to 0. A player at level 5 gives
            // from 4 and to 5.
            int from = Mathf.Max(0, GetUserLevel() - 1);
            int to = GetUserLevel();

            ShowLevelUp(from, to);
        }

        public void ShowLevelUp(int from, int to)
        {
            this._fromLevel = from;
            this._toLevel = to;

            LevelMilestoneWidget fromQuestWidget = FindWidgetForLevel(this._fromLevel);
            LevelMilestoneWidget toQuestWidget = FindWidgetForLevel(this._toLevel);

            // The slider works in widget positions. maxValue is count - 1, so the bar is full when
            // the last widget is reached.
            this._fromWidgetIndex = this._widgets.IndexOf(fromQuestWidget);
            this._toWidgetIndex = this._widgets.IndexOf(toQuestWidget);
            this._totalQuestsCount = this._widgets.Count;

            // Removed again in DoHide.
            this._closeButton.onClick.AddListener(HideNow);

            this._progressSlider.minValue = 0;
            this._progressSlider.maxValue = this._totalQuestsCount - 1;

            // The close button stays hidden until the last step of the LevelUp sequence.
            HideCloseButton();

            // Sets the start state: widgets up to the start level show completed and the rest
            // don't. Scroll, slider and label then jump to the start without animation, and
            // LevelUp animates forward from there.
            SetWidgetsAsCompleted(this._fromLevel);
            PositionOnInitialLevel();

            LevelUp();
        }

        protected override void DoHide()
        {
            base.DoHide();

            // Emptying the widgets and disposing the pool lets the next DoShow rebuild the row
            // from scratch. The closed message goes out last.
            this._widgets.Clear();
            this._levelsPool.Dispose();
            this._closeButton.onClick.RemoveListener(HideNow);

            bus.Notify(new TutorialMessageEvent(MESSAGE_EVENTS.UI_LEVEL_POPUP_CLOSED));
        }

        private void ShowCloseButton()
        {
            // Tells the tutorial to show its continue step at the moment the close button appears.
            bus.Notify(new TutorialMessageEvent(MESSAGE_EVENTS.SHOW_CONTINUE));
            this._closeButton.gameObject.SetActive(true);
        }

        private void HideCloseButton()
        {
            this._closeButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// A missing group leaves the row untouched. Quest ids that the quests system can't find
        /// are skipped, so there can be fewer widgets than quests in the group.
        /// </summary>
        private void PlaceLevelWidgets()
        {
            var questGroup = this._questsSystem.FindQuestGroup(this._questsGroupId);
            if (questGroup == null) return;

            if (this._widgets == null)
            {
                this._widgets = new ZombiesWar.Utils.Data.FixedArray<LevelMilestoneWidget>(questGroup.Quests.Count, false);
            }

            foreach (var questData in questGroup.Quests)
            {
                string questId = questData.Key;
                var quest = this._questsSystem.FindQuest(questId);
                if (quest == null) continue;

                var widget = ShowLevelMilestone(quest);
                this._widgets.Add(widget);
            }
        }

        private void PositionOnInitialLevel()
        {
            FocusOn(this._fromWidgetIndex, false);

            this._progressSlider.value = this._fromWidgetIndex;
            // The label shows level + 1, so a start level of 4 displays 5.
            this._levelLabel.text = (this._fromLevel + 1).ToString();
        }

        /// <summary>
        /// Append puts a step after the current end of the sequence, while Insert places it at an
        /// absolute time from the start. That lets the sounds, milestone completions and scroll
        /// overlap the slider fill.
        /// </summary>
        private void LevelUp()
        {
            var all = DOTween.Sequence();

            all.AppendCallback(() =>
            {
                this._audioSystem.Play(_barFillSound);
            });

            all.Append(
                _progressSlider.DOValue(this._toWidgetIndex, this._sliderFillDuration)
                               .SetEase(Ease.OutCubic)
            );

            // Example: going from 4 to 5 with 3 clips per level and a 1.5 s fill gives 4 clips,
            // one every 0.375 s. With a final pitch of 0.8 the pitch rises by 0.2 per clip: 1.0,
            // 1.2, 1.4, 1.6.
            int levelsToAnimate = (this._toLevel - this._fromLevel)*this._barFillSoundsPerLevel + 1;
            float sfxDelay = this._sliderFillDuration/levelsToAnimate;
            float sfxPitchChange = this._barFillSoundFinalPitch/levelsToAnimate;

            for (int i = 0; i < levelsToAnimate; i++)
            {
                float pitch = 1 + sfxPitchChange*i;

                all.InsertCallback((i*sfxDelay), () =>
                {
                    this._audioSystem.Play(_barFillSound, pitch);
                });
            }

            int totalLevels = this._toLevel - this._fromLevel;
            // Milestone k of n, where k = level - from, fires at _milestoneCompleteDelay + k/n
            // seconds, so all of them land within one second after the delay whatever the fill
            // duration. For example, going from 2 to 4 with a 0.5 s delay fires at 1.0 and 1.5.
            for (int level = this._fromLevel + 1; level <= this._toLevel; level++)
            {
                // Copy of the loop variable, so each callback captures its own level.
                int levelValue = level;
                all.InsertCallback(this._milestoneCompleteDelay + (1/(float)totalLevels)*(level - this._fromLevel), () =>
                {
                    var widget = FindWidgetForLevel(levelValue);
                    if (widget != null) widget.Complete();

                    this._levelLabel.text = (levelValue + 1).ToString();
                    this._levelUpExplosion.Play(true);
                });
            }

            // The animated scroll takes 1 s, starts at _scrollDelay and overlaps the fill. The
            // waits, the claim and the close button follow after the sequence's current end.
            all.Insert(this._scrollDelay, FocusOn(this._toWidgetIndex));
            all.AppendInterval(1);
            all.AppendCallback(ClaimQuests);
            all.AppendInterval(2);
            all.AppendCallback(ShowCloseButton);
            all.Play();
        }

        /// <summary>
        /// Claims only quests that are completed and not yet claimed. Both reply handlers are
        /// empty, so the popup neither waits for nor reacts to the result.
        /// </summary>
        private void ClaimQuests()
        {
            var questGroup = this._questsSystem.FindQuestGroup(this._questsGroupId);

            foreach (var questData in questGroup.Quests)
            {
                string questId = questData.Key;
                var quest = this._questsSystem.FindQuest(questId);
                if (quest == null) continue;
                if (quest.IsClaimed) continue;
                if (!quest.IsCompleted) continue;

                ClaimQuest(quest, questGroup);
            }
        }

        private void ClaimQuest(Quest quest, QuestGroup questGroup)
        {
            if (quest == null) return;
            if (quest.IsClaimed) return;
            if (!quest.IsCompleted) return;

            this._questsSystem.Claim(questGroup,
                                     quest,
                                     reply => { },
                                     reply => { });
        }

        private LevelMilestoneWidget ShowLevelMilestone(Quest quest)
        {
            // Each widget starts as not completed. SetWidgetsAsCompleted later sets the real start
            // state.
            var widget = this._levelsPool.Provide<LevelMilestoneWidget>();
            if (widget == null) return null;

            widget.Associate(quest);
            widget.AsNotCompleted();

            return widget;
        }

        private LevelMilestoneWidget FindFirstNotCompletedWidget()
        {
            foreach (var widget in this._widgets)
                if (!widget.IsCompleted)
                    return widget;

            return null;
        }

        /// <summary>
        /// Returns the first widget whose Level matches, or null if none does.
        /// </summary>
        private LevelMilestoneWidget FindWidgetForLevel(int level)
        {
            foreach (var widget in this._widgets)
            {
                if (widget.Level != level) continue;

                return widget;
            }

            return null;
        }

        /// <summary>
        /// The comparison is inclusive: with level 4, the widgets for levels 0 through 4 show
        /// completed.
        /// </summary>
        private void SetWidgetsAsCompleted(int level)
        {
            foreach (var widget in this._widgets)
            {
                if (widget.Level <= level)
                {
                    widget.AsCompleted();
                }
                else
                {
                    widget.AsNotCompleted();
                }
            }
        }

        /// <summary>
        /// Counts the completed quests in the group that the quests system can find.
        /// </summary>
        private int CalculateCompletedQuests()
        {
            int completed = 0;
            var questGroup = this._questsSystem.FindQuestGroup(this._questsGroupId);
            foreach (var questData in questGroup.Quests)
            {
                string questId = questData.Key;
                var quest = this._questsSystem.FindQuest(questId);
                if (quest == null) continue;
                if (!quest.IsCompleted) continue;

                completed++;
            }

            return completed;
        }

        /// <summary>
        /// Counts the group's quests that the quests system can find, whether completed or not.
        /// </summary>
        private int CalculateTotalQuests()
        {
            int total = 0;
            var questGroup = this._questsSystem.FindQuestGroup(this._questsGroupId);
            foreach (var questData in questGroup.Quests)
            {
                string questId = questData.Key;
                var quest = this._questsSystem.FindQuest(questId);
                if (quest == null) continue;

                total++;
            }

            return total;
        }

        private int GetUserLevel()
        {
            return this._gameDynamicModel.main_player.level;
        }

        /// <summary>
        /// Clamps the index into the widget range and converts it to a 0..1 horizontal position.
        /// When animated, it returns a 1 s OutBack scroll; otherwise it returns a single callback
        /// that sets the position when the sequence runs.
        /// </summary>
        private Sequence FocusOn(int index, bool animated = true)
        {
            index = Mathf.Clamp(index, 0, this._widgets.Count - 1);
            float scroll = CalculateScrollProgress(index);

            Debug.Log("Scrolling for index " + index + " = " + scroll);

            var all = DOTween.Sequence();
            if (animated)
            {
                all.Append(this._scrollArea
                               .DOHorizontalNormalizedPos(scroll, 1)
                               .SetEase(Ease.OutBack));
            }
            else
            {
                all.AppendCallback(() => { this._scrollArea.horizontalNormalizedPosition = scroll; });
            }

            return all;
        }

        private float CalculateScrollProgress(int index)
        {
            // Example: with 5 widgets, index 2 gives 0.5, which centres the scroll.
            return (float)index/(this._widgets.Count - 1);
        }
    }
}
