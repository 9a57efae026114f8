/*
 * Starts and finishes battles for the arena, arena-bot, map-event and campaign modes. Each Battle*
 * entry point rebuilds the shared Data object through GameModeGenerator. For map-event and
 * campaign modes it then sends a server start call. It then hands the local player to
 * MultiplayerMachine for matchmaking and logs a start analytic. The Finish* methods report the
 * outcome to the server. Only after a successful reply do they log the end analytic and invoke the
 * optional callback; a failed reply is only logged. Server start replies write a battle token back
 * onto a BattleData object.
 */
using Zaltanix.ZombieWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.Core.Analytics;
using UnityEngine;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using Zaltanix.ZombiesWar.Systems;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Ai.Bot;
using Zaltanix.ZombiesWar.Utils;
using System;

namespace ZombiesWar.Systems
{
    /// <summary>
    /// Keeps the current battle's BattleData in Data. Every Battle* call replaces it, and the
    /// Finish* methods and their reply callbacks read it for the result, arena, bot, mode and
    /// difficulty.
    /// </summary>
    public class BattleSystem
    {
        /// <summary>
        /// Replaced by each Battle* method with the object GameModeGenerator returns; campaign
        /// methods then set chapter fields on that new object.
        /// </summary>
        public BattleData Data { get; private set; }
        public BotGenerator BotGenerator { get; private set; }
        protected CallFactory CallFactory { get; private set; }
        protected UserController UserController { get; private set; }
        protected IAnalyticsProvider Analytics { get; private set; }

        /// <summary>
        /// Scene names for map events; CalculateSceneForMapEvent picks from these.
        /// </summary>
        protected string[] Scenes;

        /// <summary>
        /// Resolved through the controller's view on every access, so it reflects whatever model
        /// the view holds at that moment.
        /// </summary>
        protected UserModel UserModel
        {
            get { return UserController.View.Model; }
        }

        public BattleSystem(BattleData battleData, BotGenerator botGenerator, CallFactory callFactory,
            UserController userController, IAnalyticsProvider analytics)
        {
            Data = battleData;
            BotGenerator = botGenerator;
            CallFactory = callFactory;
            UserController = userController;
            Analytics = analytics;
            // Four fixed horde scene names, set once per instance.
            Scenes = new string[] 
            {
                "HordeMode01",
                "HordeMode02",
                "HordeMode03",
                "HordeMode04"
            };
        }

        public void BattleArenaMatch(string arenaId, string scene)
        {
            // No server start call is sent from this method; SendArenaMatchStartCall is public and
            // needs the rival's slot number.
            Data = GameModeGenerator.GenerateBattleDataForArenaMode(Data, arenaId, scene);

            GoBattle();

            SendArenaBattleStartAnalytic(arenaId);
        }

        public void BattleArenaBotMatch(string arenaId, string scene)
        {
            Data = GameModeGenerator.GenerateBattleDataForArenaBotMode(Data, arenaId, BotGenerator, scene);

            GoBattle();

            // Reads the bot id from the Data just generated, so this must run after the generator
            // assignment above.
            SendArenaBotBattleStartAnalytic(arenaId, Data.Bot.Id);
        }

        public void BattleHordeMapEvent(int difficulty, int seed, GameModeGenerator.ZombiesSpawnMask spawnMask, string scene)
        {
            Data = GameModeGenerator.GenerateBattleDataForHordeMapEvent(Data, difficulty, seed, spawnMask, scene);

            // The start call is issued before matchmaking, but GoBattle does not wait for its
            // reply; LastBattleToken is set only when the success callback runs.
            SendMapEventStartCall(Data);

            GoBattle();

            SendMapEventBattleStartAnalytic(Data.GameMode, difficulty);
        }

        public void BattleBossMapEvent(int difficulty, int seed, GameModeGenerator.ZombiesSpawnMask spawnMask, string scene)
        {
            Data = GameModeGenerator.GenerateBattleDataForBossMapEvent(Data, difficulty, seed, spawnMask, scene);

            SendMapEventStartCall(Data);

            GoBattle();

            SendMapEventBattleStartAnalytic(Data.GameMode, difficulty);
        }

        public void BattleSurvivorsMapEvent(string bot, string scene)
        {
            Data = GameModeGenerator.GenerateBattleDataForSurvivorsMapEvent(Data, BotGenerator, bot, scene);

            SendMapEventStartCall(Data);


            GoBattle();

            // Difficulty comes from the generated data here, since this mode takes no difficulty
            // argument.
            SendMapEventBattleStartAnalytic(Data.GameMode, Data.Difficulty);
        }

        public void BattleHordeCampaignLevel(string chapterId, int level, int difficulty, int seed, GameModeGenerator.ZombiesSpawnMask spawnMask, string scene)
        {
            Data = GameModeGenerator.GenerateBattleDataForHordeMode(Data, difficulty, seed, spawnMask, scene);
            // Chapter fields are set on the freshly generated object before
            // SendChapterLevelStartCall reads them for the server request.
            Data.ChapterId = chapterId;
            Data.ChapterLevel = level;

            SendChapterLevelStartCall(Data);

            GoBattle();

            SendCampaignBattleStartAnalytic(chapterId, level);
        }

        public void BattleBossCampaignLevel(string chapterId, int level, int difficulty, int seed, GameModeGenerator.ZombiesSpawnMask spawnMask, string scene)
        {
            Data = GameModeGenerator.GenerateBattleDataForBossMode(Data, difficulty, seed, spawnMask, scene);
            Data.ChapterId = chapterId;
            Data.ChapterLevel = level;

            SendChapterLevelStartCall(Data);

            GoBattle();

            SendCampaignBattleStartAnalytic(chapterId, level);
        }

        public void BattleSurvivorsCampaignLevel(string chapterId, int level, string bot, string scene)
        {
            Data = GameModeGenerator.GenerateBattleDataForFightSurvivorsMode(Data, BotGenerator, bot, scene);
            Data.ChapterId = chapterId;
            Data.ChapterLevel = level;

            SendChapterLevelStartCall(Data);

            GoBattle();

            SendCampaignBattleStartAnalytic(chapterId, level);
        }

        public void FinishArenaBattle(string enemyId, Action<CallBattleEnd> onServerResponse = null)
        {
            var call = CallFactory.Create<CallBattleEnd>();
            call.enemyId = enemyId;
            // Any result other than Draw or Win, including a loss, is sent as "false".
            switch (Data.Result)
            {
                case BattleData.ResultType.Draw:
                    call.victory = "draw";
                    break;
                case BattleData.ResultType.Win:
                    call.victory = "true";
                    break;
                default:
                    call.victory = "false";
                    break;
            }
            // On success the end analytic reads Data when the reply arrives, then the caller's
            // callback receives this same call object. On failure only an error is logged and the
            // callback is never invoked.
            call.Call((rq) =>
            {
                SendArenaBattleEndAnalytic(Data.arenaId, Data.Result);
                if (onServerResponse != null)
                    onServerResponse(call);
            }, (rq) =>
            {
                Debug.LogError("Error on battle end");
            });
        }

        public void FinishArenaBotBattle(Action<CallBattleEnd> onServerResponse = null)
        {
            // The solo end call carries no enemy id. It is passed to an Action<CallBattleEnd>, so
            // it is assignable to CallBattleEnd.
            var call = CallFactory.Create<CallBattleEndSolo>();
            switch (Data.Result)
            {
                case BattleData.ResultType.Draw:
                    call.victory = "draw";
                    break;
                case BattleData.ResultType.Win:
                    call.victory = "true";
                    break;
                default:
                    call.victory = "false";
                    break;
            }
            call.Call((rq) =>
            {
                SendArenaBotBatlleEndAnalytic(Data.arenaId, Data.Bot.Id, Data.Result);
                if (onServerResponse != null)
                    onServerResponse(call);
            }, (rq) =>
            {
                Debug.LogError("Error on battle end");
            });
        }

        public void FinishCampaignLevel(string chapterId, int level, bool isVictory, Action<CallBattleEnd> onServerResponse = null)
        {
            var call = CallFactory.Create<CallBattleEndCampaign>();
            // The server victory flag comes from isVictory, while the end analytic below uses
            // Data.Result; the two are set independently, and no draw value is sent for campaign
            // levels.
            if (isVictory)
            {
                call.Victory = "true";
            }
            else
            {
                call.Victory = "false";
            }
            call.Call((reply) =>
            {
                SendCampaignBattleEndAnalytic(chapterId, level, Data.Result);
                if (onServerResponse != null)
                    onServerResponse(call);
            }, (reply) =>
            {
                Debug.LogError("#Chapters# Failed to finish chapter " + chapterId + " level " + level + " with error " + reply.errorCode + " in server");
            });
        }
        public void FinishMapEvent(Action<CallBattleEnd> onServerResponse = null)
        {
            // Map events report through the same solo end call as arena-bot battles; only the
            // analytic differs, using game mode and difficulty instead of arena and bot.
            var call = CallFactory.Create<CallBattleEndSolo>();
            switch (Data.Result)
            {
                case BattleData.ResultType.Draw:
                    call.victory = "draw";
                    break;
                case BattleData.ResultType.Win:
                    call.victory = "true";
                    break;
                default:
                    call.victory = "false";
                    break;
            }
            call.Call((rq) =>
            {
                SendMapEventBattleEndAnalytic(Data.GameMode, Data.Difficulty, Data.Result);
                if (onServerResponse != null)
                    onServerResponse(call);
            }, (rq) =>
            {
                Debug.LogError("Error on battle end");
            });
        }

        protected void GoBattle()
        {
            // Builds the matchmaking identity from the current user model and level, then starts
            // matchmaking with a fixed "-1" argument.
            var playerData = new MultiplayerPlayerData(UserModel.id_user, UserModel.nick.Value, UserModel.elo.Value, UserModel.clanName, UserController.GetUserCurrentLevel(), UserModel.clanVisuals);
            MultiplayerMachine.instance.StartMatchmaking(playerData, "-1");
        }

        protected void SendChapterLevelStartCall(BattleData data)
        {
            var call = CallFactory.Create<CallBattleStartCampaign>();
            call.Chapter = data.ChapterId;
            call.Level = data.ChapterLevel;
            call.Call((rq) =>
            {
                var rqBattleStart = rq as CallBattleStartCampaign;
                // The token is stored on the object passed in, which the campaign callers pass as
                // Data.
                data.LastBattleToken = rqBattleStart.lastBattleToken;
            }, (rq) =>
            {
                Debug.LogError("#Chapters# Failed to start chapter " + data.ChapterId + " level " + data.ChapterLevel + " with error " + rq.errorCode + " in server");
            });
        }

        protected void SendMapEventStartCall(BattleData data)
        {
            // Map events use the solo start call, which takes Elo and arena from Data.Bot and
            // Data.arenaId.
            SendArenaBotMatchStartCall(data);
        }

        public void SendArenaMatchStartCall(BattleData data, int rivalNumber)
        {
            // Looks up the opponent by rival slot number in MultiplayerMachine and sends its id
            // with the arena; the failure callback does nothing.
            var opponentData = MultiplayerMachine.instance.GetPlayerData<MultiplayerPlayerData>(rivalNumber);

            var call = CallFactory.Create<CallBattleStart>();
            call.enemyId = opponentData.Id;
            call.arena = data.arenaId;
            call.Call((rq) =>
            {
                var rqBattleStart = rq as CallBattleStart;
                data.LastBattleToken = rqBattleStart.lastBattleToken;
            }, (rq) =>
            {
            });
        }

        public void SendArenaBotMatchStartCall(BattleData data)
        {
            var call = CallFactory.Create<CallBattleStartSolo>();
            // Elo, arena and the returned token all go through the Data property. The callers in
            // this class pass Data as the argument, so both refer to the same object.
            call.Elo = Data.Bot.Elo;
            call.arena = Data.arenaId;
            call.Call((rq) =>
            {
                var rqBattleStart = rq as CallBattleStartSolo;
                Data.LastBattleToken = rqBattleStart.lastBattleToken;
            }, (rq) =>
            {
            });
        }

        public int CalculateDifficultyForMapEvent(int timeToReach)
        {
            int userLevel = UserController.GetUserCurrentLevel();
            int difficulty = userLevel;

            // The extra difficulty grows linearly with timeToReach and with the user level.
            float timeRatio = timeToReach / 1600.0f;

            // Example: user level 10 and timeToReach 800 give a ratio of 0.5 and an extra
            // floor(0.5 * 0.5 * 10) = 2, so difficulty 12. A timeToReach of 3200 at level 10 gives
            // 20.
            int additionalDifficulty = Mathf.FloorToInt(timeRatio * 0.5f * difficulty);

            // Clamps the result to at least 1, for example when the user level is 0.
            difficulty = Mathf.Max(1, difficulty + additionalDifficulty);

            return difficulty;
        }

        public string CalculateSceneForMapEvent(int timeToReach)
        {
            // Random is an extension on the array, so the chosen scene is always one of the four
            // names in Scenes.
            return Scenes.Random();
        }

        public BotConfig CalculateRandomBotForMapEvent(int timeToReach)
        {
            // Asks the generator for a random PvE bot with a fixed "none" argument.
            return BotGenerator.GetRandomBot(BotConfig.EType.PvE, "none");
        }

        public GameModeGenerator.ZombiesSpawnMask CalculateSpawnMaskForHordeMapEvent(int timeToReach)
        {
            // Uses the same formula as CalculateDifficultyForMapEvent, so a mask and a difficulty
            // computed from the same timeToReach and user level agree.
            int difficulty = CalculateDifficultyForMapEvent(timeToReach);
            return GameModeGenerator.GenerateSpawnMaskForHordeMapEvent(difficulty);
        }

        public GameModeGenerator.ZombiesSpawnMask CalculateSpawnMaskForBossMapEvent(int timeToReach)
        {
            int difficulty = CalculateDifficultyForMapEvent(timeToReach);
            return GameModeGenerator.GenerateSpawnMaskForBossMapEvent(difficulty);
        }

        public void SendArenaBattleStartAnalytic(string arenaId)
        {
            var parameters = new System.Collections.Generic.Dictionary<string, string>();
            string[] designs = { "Battle", "Arena", arenaId };
            // The design path is Battle/Arena/arenaId with event name "Start". The end analytic
            // reuses this path with the result name, so start and end events line up under one
            // arena.
            var designEvent = new DesignEvent("Start", parameters, designs, UserController.GetUserCurrentLevel());
            Analytics.SendEvent(designEvent);
        }

        public void SendArenaBattleEndAnalytic(string arenaId, BattleData.ResultType result)
        {
            var parameters = new System.Collections.Generic.Dictionary<string, string>();
            string[] designs = { "Battle", "Arena", arenaId };
            var designEvent = new DesignEvent(result.ToString(), parameters, designs, UserController.GetUserCurrentLevel());
            Analytics.SendEvent(designEvent);
        }

        public void SendArenaBotBattleStartAnalytic(string arenaId, string botId)
        {
            var parameters = new System.Collections.Generic.Dictionary<string, string>();
            // For bot battles the bot id is the event name, and "Start" or the result sits at the
            // end of the design path instead.
            string[] designs = { "Battle", "Arena Bot", arenaId, "Start" };
            var designEvent = new DesignEvent(botId, parameters, designs, UserController.GetUserCurrentLevel());
            Analytics.SendEvent(designEvent);
        }

        public void SendArenaBotBatlleEndAnalytic(string arenaId, string botId, BattleData.ResultType result)
        {
            var parameters = new System.Collections.Generic.Dictionary<string, string>();
            string[] designs = { "Battle", "Arena Bot", arenaId, result.ToString() };
            var designEvent = new DesignEvent(botId, parameters, designs, UserController.GetUserCurrentLevel());
            Analytics.SendEvent(designEvent);
        }

        public void SendMapEventBattleStartAnalytic(EGameMode gameMode, int difficulty)
        {
            var parameters = new System.Collections.Generic.Dictionary<string, string>();
            string[] designs = { "Battle", "Map Event", gameMode.ToString() };
            // Map-event analytics pass the battle difficulty where the other analytics pass the
            // user level.
            var designEvent = new DesignEvent("Start", parameters, designs, difficulty);
            Analytics.SendEvent(designEvent);
        }

        public void SendMapEventBattleEndAnalytic(EGameMode gameMode, int difficulty, BattleData.ResultType result)
        {
            var parameters = new System.Collections.Generic.Dictionary<string, string>();
            string[] designs = { "Battle", "Map Event", gameMode.ToString() };
            var designEvent = new DesignEvent(result.ToString(), parameters, designs, difficulty);
            Analytics.SendEvent(designEvent);
        }

        public void SendCampaignBattleStartAnalytic(string chapterId, int level)
        {
            var parameters = new System.Collections.Generic.Dictionary<string, string>();
            // Chapter id and level number form the path, so each campaign level has its own start
            // and end events.
            string[] designs = { "Battle", "Campaign", chapterId, level.ToString() };
            var designEvent = new DesignEvent("Start", parameters, designs, UserController.GetUserCurrentLevel());
            Analytics.SendEvent(designEvent);
        }

        public void SendCampaignBattleEndAnalytic(string chapterId, int level, BattleData.ResultType result)
        {
            var parameters = new System.Collections.Generic.Dictionary<string, string>();
            string[] designs = { "Battle", "Campaign", chapterId, level.ToString() };
            var designEvent = new DesignEvent(result.ToString(), parameters, designs, UserController.GetUserCurrentLevel());
            Analytics.SendEvent(designEvent);
        }
    }
}
