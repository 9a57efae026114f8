/*
 * Fills the battle header with the local player and the rival: nick, elo, level and a clan badge
 * for each side. Initialize builds both sides once; the rival comes from multiplayer data when the
 * battle is online, otherwise from the battle's bot. Each MultiplayerPlayerData is turned into a
 * ZombiesWarUserModel because UserInfoView renders user models. Once the result is known,
 * AnimateElo runs the elo change on both views in opposite directions, and clan badges are built
 * as local Clan objects from a user model's clan fields.
 */
using Zaltanix.Core.Game;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Frameworks.Clans.Model;
using Zaltanix.Frameworks.MVC;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Utils.Localization;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Zenject;
using Clan = Zaltanix.Frameworks.Clans.Model.Clan;
using zaltanix.corebase.user;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    public class BattleInfoWidget : MonoBehaviour
    {
        /// <summary>
        /// Set by InjectDependencies; RefreshData and AnimateElo read the player's model, current
        /// elo and level through it.
        /// </summary>
        UserController _userController;
        BattleData _battleData;
        BattleController _battleController;

        [SerializeField] UserInfoView _playerInfoView;
        [SerializeField] UserInfoView _enemyInfoView;
        [SerializeField] ClanView _playerClanInfoView;
        [SerializeField] ClanView _enemyClanInfoView;

        [Header("References")]
        [SerializeField] TextMeshProUGUI _timeLabel;

        [Inject]
        public void InjectDependencies(UserController userController ,BattleData battleData)
        {
            _userController = userController;
            _battleData = battleData;
        }

        public void Initialize()
        {
            RefreshData();
        }

        public void AnimateElo(int deltaElo)
        {
            // A draw changes no elo, so nothing animates.
            if(_battleData.Result == BattleData.ResultType.Draw)
            {
                return;
            }
            
            // deltaElo arrives as a gain and is negated on a loss so the same subtractions serve
            // both. Win by 20: player at 1220 animates 1200→1220, rival at 1100 animates
            // 1100→1080. Loss by 20: player at 1180 animates 1200→1180, rival 1100→1120.
            if(_battleData.Result == BattleData.ResultType.Lose)
            {
                deltaElo = -deltaElo;
            }

            // The stored elo already includes the change, so the count starts at elo minus delta.
            int eloPl1 = _userController.View.Model.elo.Value;
            _playerInfoView.AnimateElo(eloPl1-deltaElo, eloPl1);


            var rivalData = MultiplayerMachine.instance.GetPlayerData<MultiplayerPlayerData>(_battleData.EnemySide);
            // Without rival data only the player's elo animates.
            if (rivalData == null)
            {
                return;
            }
            
            _enemyInfoView.AnimateElo(rivalData.Elo, rivalData.Elo-deltaElo);
        }

        private void RefreshData()
        {
            // The player's nick, elo and level come from multiplayer local data, while the clan
            // badge uses the user controller's model.
            var data = MultiplayerMachine.instance.GetLocalData<MultiplayerPlayerData>();
            var userModel = _userController.View.Model;

            SetPlayerData(data);
            SetPlayerClanData(userModel);

            MultiplayerPlayerData rivalData;

            if (_battleData.IsOnline)
            {
                rivalData = MultiplayerMachine.instance.GetRivalData<MultiplayerPlayerData>();

                // A missing online rival becomes a placeholder at 1200 elo that borrows the local
                // player's level and clan visuals.
                if (rivalData == null)
                {
                    rivalData = new MultiplayerPlayerData("BOT-UNKOWN", "¿?", 1200, "NOCLAN", data.Level, data.ClanVisuals);
                }
            }
            else
            {
                // Offline rivals come from the bot. The three special modes swap in a localized
                // name and hide elo, turrets and level; Normal and unknown modes keep the bot's
                // name and show everything.
                switch (_battleData.GameMode)
                {
                    case EGameMode.FightSurvivors:
                        rivalData = new MultiplayerPlayerData
                        {
                            Name = Language.Get("RIVAL_INFO_SURVIVORS", "SinglePlayer"),
                            Id = _battleData.Bot.Id,
                            Elo = _battleData.Bot.Elo,
                            Level = _userController.GetUserCurrentLevel(),
                            showElo = false,
                            showTurrets = false,
                            showLevel = false,
                        };
                        break;
                    case EGameMode.KillBoss:
                        rivalData = new MultiplayerPlayerData
                        {
                            Name = Language.Get("RIVAL_INFO_BOSS", "SinglePlayer"),
                            Id = _battleData.Bot.Id,
                            Elo = _battleData.Bot.Elo,
                            Level = _userController.GetUserCurrentLevel(),
                            showElo = false,
                            showTurrets = false,
                            showLevel = false,
                        };
                        break;
                    case EGameMode.SurviveHorde:
                        rivalData = new MultiplayerPlayerData
                        {
                            Name = Language.Get("RIVAL_INFO_ZOMBIES", "SinglePlayer"),
                            Id = _battleData.Bot.Id,
                            Elo = _battleData.Bot.Elo,
                            Level = _userController.GetUserCurrentLevel(),
                            showElo = false,
                            showTurrets = false,
                            showLevel = false,
                        };
                        break;
                    case EGameMode.Normal:
                    default:
                        rivalData = new MultiplayerPlayerData
                        {
                            Name = _battleData.Bot.Name,
                            Id = _battleData.Bot.Id,
                            Elo = _battleData.Bot.Elo,
                            Level = _userController.GetUserCurrentLevel()
                        };
                        break;
                }

                if (rivalData == null)
                {
                    rivalData = new MultiplayerPlayerData
                    {
                        Name = "??",
                        Id = "BOT_ID",
                        Elo = 1200,
                        Level = 3
                    };
                }
            }

            // A second user model built from the same rival data, used only for the rival's clan
            // badge.
            var rivalModel = new ZombiesWarUserModel
            {
                Id = rivalData.Id,
                nick = { Value = rivalData.Name },
                elo = { Value = rivalData.Elo },
                gameplayLevel = rivalData.Level,
                clanName = rivalData.ClanName,
                clanVisuals = rivalData.ClanVisuals
            };

            SetEnemyData(rivalData);
            SetEnemyClanData(rivalModel);
        }

        public void SetPlayerData(MultiplayerPlayerData data)
        {
            SetData(data, _playerInfoView);
        }

        public void SetEnemyData(MultiplayerPlayerData data)
        {
            SetData(data, _enemyInfoView);
        }

        /// <summary>
        /// UserInfoView.Show casts its model to ZombiesWarUserModel to read gameplayLevel, so the
        /// multiplayer fields are copied into one. The visibility flags are set before the update
        /// because Show reads them.
        /// </summary>
        public static void SetData(MultiplayerPlayerData data, UserInfoView view)
        {
            var userData = new ZombiesWarUserModel
            {
                Id = data.Id,
                nick = { Value = data.Name },
                elo = { Value = data.Elo },
                gameplayLevel = data.Level,
                clanName = data.ClanName,
                clanVisuals = data.ClanVisuals
            };

            view.SetVisibleZones(data.showElo, data.showLevel);
            SetData(userData, view);
        }

        /// <summary>
        /// A null view is skipped, so a layout that lacks one of the views still works.
        /// </summary>
        public static void SetData(UserModel data, UserInfoView view)
        {
            if (view == null)
            {
                return;
            }
            view.UpdateView(data);
        }
        public void SetPlayerClanData(UserModel user)
        {
            var localPlayerClanModel = CreateLocalClanModel(user);
            SetClanData(localPlayerClanModel, _playerClanInfoView);
        }

        public void SetEnemyClanData(UserModel user)
        {
            var localPlayerClanModel = CreateLocalClanModel(user);
            SetClanData(localPlayerClanModel, _enemyClanInfoView);
        }

        public static void SetClanData(IClan model, ClanView view)
        {
            if (view == null)
            {
                return;
            }
            view.UpdateView(model);
        }
        private static IClan CreateLocalClanModel(UserModel userModel)
        {

            var localPlayerClanModel = new Clan();
            var clanData = new ClanDynamicModel();

            // A user with no clan id gets a default grey shield (colour 969696) and the localized
            // no-clan name.
            if (string.IsNullOrEmpty(userModel.clanId))
            {
                clanData.visuals = new System.Collections.Generic.Dictionary<string, string>();

                clanData.visuals.Add("ShieldBase", "base_faction_1");
                clanData.visuals.Add("ShieldInsideBase", "base_faction_1_1");
                clanData.visuals.Add("ShieldInsignia", string.Empty);
                clanData.visuals.Add("ColorShield", "969696");
                clanData.name = Utils.Localization.LocalizationSystem.Localize("NO_CLAN_YET", Utils.Localization.LocalizationSystem.ECategory.UI);
            }
            else
            {
                // The "as" cast yields null when clanVisuals isn't a Dictionary<string, string>,
                // which leaves visuals null.
                clanData.visuals = userModel.clanVisuals as System.Collections.Generic.Dictionary<string, string>;
                clanData.name = userModel.clanName;
            }
            localPlayerClanModel.AssociateWith(clanData);
            return localPlayerClanModel;
        }
    }
}
