/*
 * Renders a user model as a header panel: a nick with a dimmed tag, elo with an optional delta, an
 * arena icon, a level and a progress bar. Show applies the flags from SetVisibleZones, then fills
 * each part. Most setters return early when their widget isn't assigned, so one prefab can leave
 * parts out. AnimateElo counts the elo from an old value to a new one while a coloured delta
 * counts down to zero.
 */
using System;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Frameworks.MVC;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.User;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;
using zaltanix.corebase;
using zaltanix.corebase.user;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    public class UserInfoView : View<UserModel>
    {
        [SerializeField]
        private Text _nickLabel;
        [SerializeField]
        private TextMeshProUGUI _eloLabel;
        [SerializeField]
        private Image _arenaIcon;
        [SerializeField]
        private TextMeshProUGUI _deltaEloLabel;
        [SerializeField]
        private TextMeshProUGUI _levelLabel;
        [SerializeField]
        private Color _positiveColor;
        [SerializeField]
        private Color _negativeColor;

        [SerializeField]
        private int _sizeSubnick = 20;
        [SerializeField]
        private string _colorSubnick = "949494";

        [SerializeField]
        private Slider playerLevelSlider;

        [SerializeField]
        private GameObject eloZone;
        [SerializeField]
        private GameObject bgEloZone;
        [SerializeField]
        private GameObject levelZone;

        private IAssetProvider _assetProvider;
        private ZombiesWarGameDynamicModel _dynamicModel;
        private IGameStaticModel _staticModel;

        /// <summary>
        /// Kept between calls, so a zone hidden once stays hidden until SetVisibleZones runs again.
        /// </summary>
        bool showElo = true;
        bool showLevel = true;

        [Inject]
        public void InjectDependencies(IAssetProvider assetProvider, [Inject(Id = "localplayer")] ZombiesWarGameDynamicModel dynamicModel, IGameStaticModel staticModel)
        {
            _assetProvider = assetProvider;
            _dynamicModel = dynamicModel;
            _staticModel = staticModel;
        }

        public void SetVisibleZones(bool _elo, bool _level)
        {
            showElo = _elo;
            showLevel = _level;
        }

        protected override void Show(UserModel model)
        {
            if (eloZone != null)
            {
                if (showElo)
                {
                    eloZone.SetActive(true);
                    // The background follows eloZone and is toggled only when eloZone is assigned.
                    bgEloZone.SetActive(true);
                }
                else
                {
                    eloZone.SetActive(false);
                    bgEloZone.SetActive(false);
                }
            }

            if (levelZone != null)
            {
                if (showLevel)
                {
                    levelZone.SetActive(true);
                }
                else
                {
                    levelZone.SetActive(false);
                }
            }

            SetNick(model.nick.Value);
            SetElo(model.elo.Value, 0);
            SetArena(model.arena_rank);
            // The cast requires the model to be a ZombiesWarUserModel.
            SetLevel(((ZombiesWarUserModel)model).gameplayLevel);

            // The progress bar reads the injected local player's main character, whichever model
            // is shown.
            var mainPlayerStaticModel = _staticModel.GetCharacter("MAIN_PLAYER");
            var mainPlayerDynamicModel = _dynamicModel.main_player;

            // Targets the next level's entry, capped at the last one; with 5 entries, level 2 uses
            // index 3 and level 4 uses index 4.
            int evolutionIndex = Mathf.Min(mainPlayerStaticModel.EvolutionQuantity.Length - 1, mainPlayerDynamicModel.level + 1);
            int currentXp = mainPlayerDynamicModel.fragments;
            int objectiveXp = mainPlayerStaticModel.EvolutionQuantity[evolutionIndex];

            SetLevelprogress(currentXp, objectiveXp);
        }

        public void SetNick(string nick)
        {
            if(_nickLabel == null)
            {
                return;
            }

            string nickFormatted = FormatNick(nick);
            _nickLabel.text = nickFormatted;
        }

        public void SetElo(int elo, int delta)
        {
            // A delta of 0 hides the delta label, as Show always passes; 5 shows "+5" and -5 shows
            // "-5".
            _eloLabel.text = elo.ToDotSeparated("N0");

            if (Mathf.Abs(delta) > 0 && _deltaEloLabel != null)
            {
                _deltaEloLabel.gameObject.SetActive(true);
                _deltaEloLabel.text = delta > 0 ? "+" + delta : "-" + Mathf.Abs(delta);
            }
            else if (_deltaEloLabel != null)
            {
                _deltaEloLabel.gameObject.SetActive(false);
            }
        }

        public void SetArena(string arena)
        {
            if(_arenaIcon == null)
            {
                return;
            }

            _arenaIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(arena);
        }

        public void SetLevel(int level)
        {
            if (_levelLabel == null)
            {
                return;
            }

            // Levels are stored from zero, so level 0 shows as "Lv: 1".
            _levelLabel.text = "Lv: <color=#000000>" + (level + 1) + "</color>";
        }

        public void SetLevelprogress(int currentXp, int targetXp)
        {
            if (playerLevelSlider == null)
            {
                return;
            }

            float progress = 0f;

            // A target of zero or less gives an empty bar instead of a division by zero.
            if (targetXp <= 0)
            {
                progress = 0f;
            }
            else
            {
                // Not clamped here, e.g. 30 of 20 gives 1.5.
                progress = (float)currentXp / (float)targetXp;
            }

            playerLevelSlider.value = progress;
        }
        string FormatNick(string nickUnformatted)
        {
            // A null or empty nick shows "???".
            if (string.IsNullOrEmpty(nickUnformatted))
                return "???";

            // Only the last '#' splits, e.g. "Ann#12" becomes "Ann" plus "#12" wrapped in size 20
            // and colour #949494 tags.
            int hashIndex = nickUnformatted.LastIndexOf('#');

            if (hashIndex == -1)
                return nickUnformatted;

            return nickUnformatted.Substring(0, hashIndex) +
                        "<size=" + _sizeSubnick + ">" +
                        "<color=#" + _colorSubnick + ">" +
                        nickUnformatted.Substring(hashIndex) +
                        "</color>" +
                    "</size>";
        }

        public void AnimateElo(int from, int to)
        {
            if (_deltaEloLabel == null)
            {
                return;
            }

            int delta = to - from;
            _deltaEloLabel.gameObject.SetActive(true);
            // Hides the delta label instantly so it can fade in after the 0.8 s wait.
            _deltaEloLabel.DOFade(0, 0);
            _deltaEloLabel.color = (delta > 0 ? _positiveColor : _negativeColor);
            _eloLabel.text = from.ToDotSeparated("N0");
            float duration = 0.8f;
            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(0.8f);
            sequence.Append(_deltaEloLabel.DOFade(1, 0.15f));
            // The delta counts down to zero while Join runs the elo count from → to beside it,
            // both over 0.8 s; the whole sequence lasts 1.9 s.
            sequence.Append(AnimateText(_deltaEloLabel, delta, 0, duration));
            sequence.Join(AnimateText(_eloLabel, from, to, duration));
            sequence.Append(_deltaEloLabel.DOFade(0, 0.15f));
            sequence.Play();
        }

        private Tweener AnimateText(TextMeshProUGUI label, int currentScore, int targetScore, float duration)
        {
            return DOTween.To(
                        () => currentScore,
                        x =>
                        {
                            currentScore = x;
                            label.text = currentScore.ToDotSeparated("N0");
                        }, targetScore, duration);
        }
    }
}
