/*
 * Drives the post-battle results screen. On show it labels and colours the outcome as victory,
 * defeat or draw, plays a result sound, and runs coroutines that fade in result particles, count
 * the player's rating change and reveal reward panels. Outcome, mode and chapter level come from
 * the injected BattleData; the rating delta and battle-end rewards come from the CallBattleEnd
 * passed to SetCallBattleEnd. DoInitialize must run before DoShow, because it records the resting
 * x positions that the animations shift away from and tween back to. The exit button stays
 * transparent until the final animation fades it in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaltanix.corebase;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.ZombieWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Utils;
using DG.Tweening;
using DG.Tweening.Core;
using Newtonsoft.Json;
using Zaltanix.ZombiesWar.Utils.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using ZombiesWar.Systems.Tutorial;
using ZombiesWar.Systems;
using Button = UnityEngine.UI.Button;
using Color = UnityEngine.Color;
using Debug = UnityEngine.Debug;
using Image = UnityEngine.UI.Image;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Text = UnityEngine.UI.Text;
using Newtonsoft.Json.Linq;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>
    /// Result menu whose show sequence is split between DoShow, which sets labels and starting
    /// offsets at once, and the AnimateElo, AnimateRewards and ShowResultParticles coroutines,
    /// which play out over time.
    /// </summary>
    public class EndBattleMenu : ZombiesWarBasicMenu
    {
        /// <summary>
        /// Supplies Result, GameMode, IsMapEvent, ChapterId, ChapterLevel and
        /// HasBeenCompletedBefore, which select both the text and the reward branches below.
        /// </summary>
        private BattleData _battleData;

        [Inject] private zaltanix.kernel.Kernel _kernel;
        [Inject] private ChestWarehouse _chestWarehouse;
        [Inject] private IAnalyticsProvider _analyticsProvider;
        /// <summary>
        /// Bound under the "localplayer" id, so it receives the local player's model rather than
        /// any other registered model.
        /// </summary>
        [Inject(Id = "localplayer")] private IGameDynamicModel _gameDynamicModel;
        /// <summary>
        /// These three are set by InjectDependencies rather than by field injection.
        /// </summary>
        private AudioSystem _audioSystem;
        private TutorialSystem _tutorialSystem;
        private ChaptersSystem _chapterSystem;

        [Inject] private IAssetProvider _assetProvider;
        [Inject] private ZombiesWarUserController _userController;

        // User Info
        [SerializeField] private Text nameLabel;
        /// <summary>
        /// Starts at the pre-battle rating and is counted up or down to the current rating in
        /// AnimateElo.
        /// </summary>
        [SerializeField] private TextMeshProUGUI eloLabel;
        /// <summary>
        /// Shows the signed rating change, shrinking towards zero while the rating counts.
        /// </summary>
        [SerializeField] private TextMeshProUGUI deltaEloLabel;
        // Buttons
        [SerializeField] private Button _exitButton;
        // Results
        [SerializeField] private Image[] _splashImages;
        /// <summary>
        /// The winner and loser colours also tint the rating delta label, green-or-red style, in
        /// AnimateElo.
        /// </summary>
        [SerializeField] private Color _colorWinner;
        [SerializeField] private Color _colorLoser;
        [SerializeField] private Color _colorDraw;
        [SerializeField] private Color _colorResultLabelWinner;
        [SerializeField] private Color _colorResultLabelWinnerBG;
        [SerializeField] private Color _colorResultLabelDrawBG;
        [SerializeField] private Color _colorResultLabelLoserBG;
        /// <summary>
        /// Passed to ColorizeSplashes with each result, though only the first colour argument is
        /// written to the images there.
        /// </summary>
        [SerializeField] private Color _colorSplashWinner;
        [SerializeField] private Color _colorSplashLoser;
        [SerializeField] private Color _colorSplashDraw;
        [SerializeField] private TextMeshProUGUI _localResultLabel;
        [SerializeField] private TextMeshProUGUI _localResultBackgroundLabel;
        // Rewards
        [SerializeField] private TextMeshProUGUI goldLabel;
        [SerializeField] private Image boxIcon;
        [SerializeField] private GameObject chestFullIcon;
        [SerializeField] private CanvasGroup playerInfo;
        
        [SerializeField] private RectTransform rewardLabel;
        [SerializeField] private RectTransform chestReward;
        [SerializeField] private ParticleSystem chestRewardParticles;
        [SerializeField] private RectTransform goldReward;
        [SerializeField] private ParticleSystem goldRewardParticles;
        [SerializeField] private RectTransform additionalReward;
        [SerializeField] private ParticleSystem additionalRewardParticles;
        [SerializeField] private TextMeshProUGUI additionalRewardLabel;
        [SerializeField] private Image additionalRewardImage;

        /// <summary>
        /// Handed to the kernel on exit so the scene change has a loading screen.
        /// </summary>
        [SerializeField] private LoadingScreen loadingScreenToReturnMenu;
        
        // PARTICLES
        [SerializeField] private ParticleSystem resultLabelAppear;
        [SerializeField] private ParticleSystem resultLabelIdle;
        [SerializeField] private ParticleSystem resultDrawLabelAppear;
        [SerializeField] private ParticleSystem resultDrawLabelIdle;
        [SerializeField] private ParticleSystem resultLoseLabelAppear;
        [SerializeField] private ParticleSystem resultLoseLabelIdle;
        [SerializeField] private ParticleSystem eloExplosionFX;

        /// <summary>
        /// Sound names for each outcome. DoShow picks only between the win and lose names.
        /// </summary>
        [Header("Audio")]
        [SerializeField] private string _winSound;
        [SerializeField] private string _drawSound;
        [SerializeField] private string _loseSound;

        /// <summary>
        /// Holds the battle-end payload: eloDelta and the optional battleEndGacha rewards. It stays
        /// null until SetCallBattleEnd is called.
        /// </summary>
        private CallBattleEnd callBattle;
        
        /// <summary>
        /// Resting x positions captured in DoInitialize. The animations offset each element by 800
        /// units and tween it back to these values.
        /// </summary>
        private float initialRewardAnchored;
        private float initialEloAnchoredPosition;
        private float initialNameAnchoredPosition;

        /// <summary>
        /// Zenject method injection. The container calls it with the bound instances, and it only
        /// stores them for later use in DoShow and the coroutines.
        /// </summary>
        [Inject]
        public void InjectDependencies(BattleData battleConfig, AudioSystem audioSystem, 
            TutorialSystem tutorialSystem, ChaptersSystem chapterSystem)
        {
            _battleData = battleConfig;
            _audioSystem = audioSystem;
            _tutorialSystem = tutorialSystem;
            _chapterSystem = chapterSystem;
        }

        /// <summary>
        /// Must be called before the menu is shown whenever the rating branch of AnimateElo will
        /// run, since that branch reads eloDelta from this object without a null check.
        /// </summary>
        public void SetCallBattleEnd(CallBattleEnd call)
        {
            callBattle = call;
        }

        /// <summary>
        /// Listeners are cleared first so that initialising more than once still leaves exactly one
        /// exit handler.
        /// </summary>
        protected override void DoInitialize()
        {
            _exitButton.onClick.RemoveAllListeners();
            _exitButton.onClick.AddListener(OnExitButtonClick);

            // Captured here while the elements sit at their layout positions; DoShow and
            // AnimateElo later move them away from these values.
            initialRewardAnchored = rewardLabel.anchoredPosition.x;
            initialEloAnchoredPosition = playerInfo.GetComponent<RectTransform>().anchoredPosition.x;
            initialNameAnchoredPosition = nameLabel.GetComponent<RectTransform>().anchoredPosition.x;
        }
        
        /// <summary>
        /// Plays the intro effects for the result banner. Win uses the default particle pair, while
        /// Draw and Lose swap in their own pair.
        /// </summary>
        private IEnumerator ShowResultParticles()
        {
            var appearParticles = resultLabelAppear;
            var idleParticles = resultLabelIdle;

            if (_battleData.Result == BattleData.ResultType.Draw)
            {
                appearParticles = resultDrawLabelAppear;
                idleParticles = resultDrawLabelIdle;
            }
            else if (_battleData.Result == BattleData.ResultType.Lose)
            {
                appearParticles = resultLoseLabelAppear;
                idleParticles = resultLoseLabelIdle;
            }

            // A zero-duration fade hides both labels immediately, so they stay invisible during
            // the half-second wait until the appear particles start.
            _localResultLabel.DOFade(0f, 0f);
            _localResultBackgroundLabel.DOFade(0f, 0f);
            
            yield return new WaitForSeconds(.5f);
            
            appearParticles.Play();
            yield return new WaitForSeconds(.15f);
            
            // The labels fade in about 0.15 s after the appear burst starts. The idle loop starts
            // right after, so it overlaps the end of the fade.
            _localResultLabel.DOFade(1f, .272f);
            _localResultBackgroundLabel.DOFade(1f, .272f);
            yield return new WaitForSeconds(.01f);
            
            idleParticles.Play();
        }

        /// <summary>
        /// Everything reward-related starts hidden and scaled to zero, and the exit button starts
        /// transparent, so the coroutines can reveal each part in turn.
        /// </summary>
        protected override void DoShow()
        {
            rewardLabel.gameObject.SetActive(false);
            chestReward.gameObject.SetActive(false);
            goldReward.gameObject.SetActive(false);
            additionalReward.gameObject.SetActive(false);
            _exitButton.GetComponent<CanvasGroup>().alpha = 0;
            
            _audioSystem.Stop(AudioSystem.ECategory.FX);
            // Any outcome other than Win, including Draw, plays the lose sound name.
            var soundToPlay = _battleData.Result ==  BattleData.ResultType.Win ? _winSound : _loseSound;
            _audioSystem.Play(soundToPlay);

            // StartCoroutine runs each coroutine synchronously up to its first yield. When the
            // tutorial check fails, AnimateRewards is started at once, but it first waits 0.1 s,
            // so the -800 offset applied below is in place before its slide-in tween begins.
            StartCoroutine(AnimateElo());
            StartCoroutine(ShowResultParticles());
            
            // Shifts the reward label 800 units left of its current position. AnimateRewards later
            // tweens it back to the recorded initial x.
            rewardLabel.anchoredPosition += new Vector2(-800, 0);
            chestReward.localScale = Vector3.zero;
            goldReward.localScale = Vector3.zero;
            additionalReward.localScale = Vector3.zero;

            switch (_battleData.Result)
            {
                case BattleData.ResultType.Draw:
                    _localResultLabel.text = LocalizationSystem.Localize("DRAW", LocalizationSystem.ECategory.UI);
                    _localResultBackgroundLabel.text = LocalizationSystem.Localize("DRAW", LocalizationSystem.ECategory.UI);
                    
                    _localResultLabel.color = _colorDraw;
                    _localResultBackgroundLabel.color = _colorResultLabelDrawBG;
                    
                    ColorizeSplashes(_colorDraw, _colorSplashDraw);
                    break;
                case BattleData.ResultType.Lose:
                    _localResultLabel.text = LocalizationSystem.Localize("DEFEAT", LocalizationSystem.ECategory.UI);
                    _localResultBackgroundLabel.text = LocalizationSystem.Localize("DEFEAT", LocalizationSystem.ECategory.UI);
                    
                    _localResultLabel.color = _colorLoser;
                    _localResultBackgroundLabel.color = _colorResultLabelLoserBG;
                    
                    ColorizeSplashes(_colorLoser, _colorSplashLoser);
                    break;
                case BattleData.ResultType.Win:
                    // Records the win step of the core-loop analytics before the screen is filled
                    // in.
                    CoreLoopAnalyticHelper.CompleteStep(CoreLoopAnalyticHelper.Step.Win);
                    _localResultLabel.text = LocalizationSystem.Localize("VICTORY", LocalizationSystem.ECategory.UI);
                    _localResultBackgroundLabel.text = LocalizationSystem.Localize("VICTORY", LocalizationSystem.ECategory.UI);
                    
                    _localResultLabel.color = _colorResultLabelWinner;
                    _localResultBackgroundLabel.color = _colorResultLabelWinnerBG;

                    ColorizeSplashes(_colorWinner, _colorSplashWinner);

                    // With no CallBattleEnd set, no reward branch runs and the gold panel stays
                    // hidden from the reset above.
                    if (callBattle != null)
                    {
                        if (callBattle.battleEndGacha != null)
                        {
                            // Gacha rewards are hidden for non-normal map events. In every other
                            // case, the first gacha entry supplies the gold amount.
                            if (_battleData.GameMode != EGameMode.Normal && _battleData.IsMapEvent)
                            {
                                goldReward.gameObject.SetActive(false);
                                rewardLabel.gameObject.SetActive(false);
                            }
                            else
                            {
                                // Only index 0 sets the gold label and shows the panel; later
                                // entries are passed over. An empty array leaves gold hidden.
                                for (int i = 0; i < callBattle.battleEndGacha.Length; i++)
                                {
                                    if (i == 0)
                                    {
                                        goldLabel.text = callBattle.battleEndGacha[0].value.ToDotSeparated();
                                        goldReward.gameObject.SetActive(true);
                                    }
                                }
                            }
                        }
                        else if (_battleData.GameMode != EGameMode.Normal && !_battleData.IsMapEvent)
                        {
                            var levelData = _chapterSystem.FindLevel(_battleData.ChapterId, _battleData.ChapterLevel);
                            
                            goldLabel.text = levelData.GoldReward.ToDotSeparated();
                            goldReward.gameObject.SetActive(true);

                            // The bonus appears only on a level's first completion and only when
                            // its amount is positive. The sprite is loaded by the resource name
                            // stored on the level.
                            if (!_battleData.HasBeenCompletedBefore && levelData.FirstTimeRewardAmount > 0)
                            {
                                additionalReward.gameObject.SetActive(true);
                                var sprite = _assetProvider.ProvideResourceByName<Sprite>(levelData.FirstTimeRewardResource);
                                additionalRewardImage.sprite = sprite;
                                additionalRewardLabel.text = levelData.FirstTimeRewardAmount.ToDotSeparated();
                            }
                            else
                            {
                                additionalReward.gameObject.SetActive(false);
                            }
                        }

                        // Chest visuals are always hidden on this path, whichever reward branch
                        // ran.
                        chestFullIcon.SetActive(false);
                        boxIcon.gameObject.SetActive(false);
                        chestReward.gameObject.SetActive(false);
                    }

                    // The reward heading is visible only when the gold panel is. activeInHierarchy
                    // also needs its parents to be active.
                    rewardLabel.gameObject.SetActive(goldReward.gameObject.activeInHierarchy);
                    break;
            }
        }

        /// <summary>
        /// Sends a design event tagged Chest and Resource, with the chest type as its single
        /// parameter.
        /// </summary>
        private void SendChestAnalytic(string eventName, string chestType)
        {
            string[] tags = {"Chest", "Resource"};
            Dictionary<string, string> parameters = new Dictionary<string, string>()
            {
                {"type", chestType},
            };

            var designEvent = new DesignEvent(eventName, parameters, tags);
            _analyticsProvider.SendEvent(designEvent);
        }

        public void OnInAnimationFinish()
        {
        }

        /// <summary>
        /// Either skips the rating display entirely or animates it, and then chains into the reward
        /// reveal or the exit button. Until all three tutorial steps are completed, the player info
        /// and name are hidden and rewards are animated straight away, whatever the result.
        /// </summary>
        private IEnumerator AnimateElo()
        {
            if (!_tutorialSystem.IsStepCompleted(ETutorial.block02, 1) ||
                !_tutorialSystem.IsStepCompleted(ETutorial.block04, 1) ||
                !_tutorialSystem.IsStepCompleted(ETutorial.Arena, 1))
            {
                playerInfo.gameObject.SetActive(false);
                nameLabel.gameObject.SetActive(false);

                StartCoroutine(AnimateRewards());
            }
            else
            {
                playerInfo.gameObject.SetActive(true);
                nameLabel.gameObject.SetActive(true);
                // The player info starts 800 units right of its rest position and the name 800
                // units left, both transparent, so the two slide in from opposite sides.
                playerInfo.GetComponent<RectTransform>().anchoredPosition =
                    new Vector2(initialEloAnchoredPosition + 800, playerInfo.GetComponent<RectTransform>().anchoredPosition.y);
                playerInfo.alpha = 0;
                nameLabel.GetComponent<RectTransform>().anchoredPosition =
                    new Vector2(initialNameAnchoredPosition - 800, nameLabel.GetComponent<RectTransform>().anchoredPosition.y);
                nameLabel.DOFade(0, 0);

                nameLabel.text = _userController.GetNick();

                // Shows the pre-battle rating. For example, with a current rating of 1020 and
                // eloDelta 20, the label starts at 1000.
                eloLabel.text = (_userController.GetElo() - callBattle.eloDelta).ToString();

                yield return new WaitForEndOfFrame();

                if (callBattle.eloDelta != 0)
                {
                    // Only positive deltas get an explicit "+". A negative delta already prints
                    // its own minus sign, so -15 shows as "-15".
                    string symbol = string.Empty;

                    if (callBattle.eloDelta > 0)
                    {
                        deltaEloLabel.color = _colorWinner;
                        symbol = "+";
                    }
                    else
                    {
                        deltaEloLabel.color = _colorLoser;
                    }

                    deltaEloLabel.text = symbol + callBattle.eloDelta;

                    yield return new WaitForSeconds(.7f);

                    playerInfo.GetComponent<RectTransform>().DOAnchorPosX(initialEloAnchoredPosition, .35f,
                        false).SetEase(Ease.OutExpo);
                    playerInfo.DOFade(1, .45f);
                    nameLabel.GetComponent<RectTransform>().DOAnchorPosX(initialNameAnchoredPosition, .35f, false)
                        .SetEase(Ease.OutExpo);
                    nameLabel.DOFade(1, .45f);

                    StartCoroutine(DoEloExplosion());

                    yield return new WaitForSeconds(.7f);

                    // count rises by 0.8 per second of frame time, so the count-up takes about
                    // 1.25 s. With delta 20 at count 0.5, amount is 10, so the labels read 1010
                    // and "+10". Lerp clamps count at 1, so the last frame reaches the full delta.
                    float count = 0f;

                    var startElo = _userController.GetElo() - callBattle.eloDelta;

                    while (count < 1)
                    {
                        yield return new WaitForEndOfFrame();

                        count += (Time.deltaTime * .8f);
                        // The int cast truncates toward zero. With delta -15 at count 0.5, amount
                        // is -7, so the delta label reads "-8".
                        var amount = (int) Mathf.Lerp(0, callBattle.eloDelta, count);
                        eloLabel.text = (startElo + amount).ToString();
                        deltaEloLabel.text = symbol + (callBattle.eloDelta - amount);
                    }
                }
                else
                {
                    // A zero delta shows no change text and no count-up, but the slide-in and
                    // flash still play.
                    deltaEloLabel.text = string.Empty;

                    yield return new WaitForSeconds(.7f);

                    playerInfo.GetComponent<RectTransform>().DOAnchorPosX(initialEloAnchoredPosition, .35f,
                        false).SetEase(Ease.OutExpo);
                    playerInfo.DOFade(1, .45f);
                    nameLabel.GetComponent<RectTransform>().DOAnchorPosX(initialNameAnchoredPosition, .35f, false)
                        .SetEase(Ease.OutExpo);
                    nameLabel.DOFade(1, .45f);

                    StartCoroutine(DoEloExplosion());
                }

                // Snaps both labels to the exact final state, whichever branch ran, so the display
                // never rests on a partly counted value.
                eloLabel.text = _userController.GetElo().ToString();
                deltaEloLabel.text = String.Empty;
                yield return new WaitForEndOfFrame();

                // Rewards are animated only for a win. Other results just reveal the exit button
                // after a short pause.
                if (_battleData.Result == BattleData.ResultType.Win)
                {
                    StartCoroutine(AnimateRewards());
                }
                else
                {
                    yield return new WaitForSeconds(.4f);
                    _exitButton.GetComponent<CanvasGroup>().DOFade(1, .15f);
                }
            }
        }
        
        /// <summary>
        /// Delays the flash 0.3 s so it lands while the player info is sliding in.
        /// </summary>
        private IEnumerator DoEloExplosion()
        {
            yield return new WaitForSeconds(.3f);
            eloExplosionFX.Play();
        }
        
        /// <summary>
        /// Reveals the reward heading, then gold and then any first-time bonus, each with
        /// particles, a sound and a scale-up. It finishes by fading in the exit button.
        /// </summary>
        private IEnumerator AnimateRewards()
        {
            yield return new WaitForSeconds(.1f);

            rewardLabel.DOAnchorPosX(initialRewardAnchored, .5f, false).SetEase(Ease.OutExpo);

            yield return new WaitForSeconds(.3f);

            _audioSystem.Play("nurse_skill");
            goldRewardParticles.Play();
            yield return new WaitForSeconds(.2f);
            // Scaling applies even when DoShow left the gold panel inactive, so the panel only
            // appears if a reward branch enabled it.
            goldReward.DOScale(1, .25f);

            // Looks up the level again to decide whether the first-time bonus step plays. This
            // uses the same condition DoShow used to enable that panel.
            var levelData = _chapterSystem.FindLevel(_battleData.ChapterId, _battleData.ChapterLevel);
            
            if (!_battleData.HasBeenCompletedBefore && levelData.FirstTimeRewardAmount > 0)
            {
                yield return new WaitForSeconds(.3f);
                _audioSystem.Play("nurse_skill");
                additionalRewardParticles.Play();
                yield return new WaitForSeconds(.2f);
                additionalReward.DOScale(1, .25f);
            }

            yield return new WaitForSeconds(.45f);
            _exitButton.GetComponent<CanvasGroup>().DOFade(1, .15f);
        }

        /// <summary>
        /// Applies the first colour to every splash image. The second argument is not read here.
        /// </summary>
        private void ColorizeSplashes(Color color, Color colorSplash)
        {
            foreach (var splash in _splashImages)
            {
                splash.color = color;
            }
        }

        /// <summary>
        /// Closes every open menu at once, then asks the kernel to enter scene 1 behind the
        /// configured loading screen.
        /// </summary>
        public void OnExitButtonClick()
        {
            _menuController.CloseAllNow();
            _kernel.EnterScene(1, loadingScreenToReturnMenu);
        }
    }
}
