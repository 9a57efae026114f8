/*
 * Answers campaign questions by combining static chapter definitions with the local player's
 * progress record, and drives level play through BattleSystem. A chapter's progress is treated as
 * the number of levels cleared. Zero-based level n therefore counts as completed when progress
 * exceeds n, and as reachable when progress is at least n. Play chooses the battle type from the
 * level's game mode, then flags whether the level was cleared before. Finish logs the outcome
 * analytic before asking BattleSystem to report to the server.
 */
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.ZombieWar.Gameplay;
using zaltanix.coreserver.calls;
using System;
using System.Collections.Generic;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;
using static Zaltanix.ZombieWar.Game.Model.ChapterStaticModel;

namespace ZombiesWar.Systems
{
    public class ChaptersSystem
    {
        private readonly ZombieWarGameStaticModel _staticModel;
        private readonly IGameDynamicModel _dynamicModel;
        private UserController _userController;
        private IAnalyticsProvider _analytics;
        private BattleSystem _battleSystem;

        public ChaptersSystem(IGameStaticModel staticModel, [Inject(Id = "localplayer")] IGameDynamicModel dynamicModel,
            UserController userController, IAnalyticsProvider analytics, BattleSystem battleSystem)
        {
            // The as cast yields null if the injected model is another type, and FindChapter would
            // then throw on access.
            _staticModel = staticModel as ZombieWarGameStaticModel;
            _dynamicModel = dynamicModel;
            _userController = userController;
            _analytics = analytics;
            _battleSystem = battleSystem;
        }

        public ChapterStaticModel FindChapter(string chapterId)
        {
            // Linear scan over the dictionary's values by Id; the first match wins, and a missing
            // id returns null.
            foreach (var chapter in _staticModel.Chapters)
            {
                if (chapter.Value.Id == chapterId)
                {
                    return chapter.Value;
                }
            }

            return null;
        }

        public Level FindLevel(string chapterId, int level)
        {
            var chapter = FindChapter(chapterId);
            if (chapter == null)
            {
                // An unknown chapter yields the default Level rather than an error.
                return default(Level);
            }
            return chapter.GetLevel(level);
        }

        public bool IsCompleted(string chapterId)
        {
            var chapter = FindChapter(chapterId);
            if (chapter == null)
            {
                return false;
            }
            // The chapter is complete once its last level index is: with 5 levels, progress must
            // exceed 4, that is, reach 5.
            return IsCompleted(chapterId, chapter.LevelsCount - 1);
        }

        public bool IsCompleted(string chapterId, int level)
        {
            var chapter = FindChapter(chapterId);
            if (chapter == null)
            {
                return false;
            }
            int progress = CalculateChapterProgres(chapterId);

            // Example: progress 3 means levels 0, 1 and 2 count as completed; level 3 does not.
            if(progress > level)
            {
                return true;
            }

            return false;
        }

        public bool CanPlay(string chapterId, int level)
        {
           return HasCompletedPreviousLevels(chapterId, level) && HasResourcesToPlay(chapterId, level);
        }

        public bool HasCompletedPreviousLevels(string chapterId, int level)
        {
            // Unlike IsCompleted, this does not reject an unknown chapter; its progress reads as
            // 0, so only level 0 passes.
            int chapterProgress = CalculateChapterProgres(chapterId);

            // Progress 3 allows level 3, the next uncleared one, and any earlier level, but not
            // level 4.
            if(chapterProgress < level)
            {
                return false;
            }

            return true;
        }

        public bool HasResourcesToPlay(string chapterId, int level)
        {
            var levelStaticData = FindLevel(chapterId, level);
            // Only checks that lives cover the level's FuelCost; nothing is deducted here.
            var lives = _userController.GetResourceAmount("lives");
            if (lives < levelStaticData.FuelCost)
            {
                return false;
            } 

            return true;
        }

        public void Play(string chapterId, int level)
        {
            var levelStaticData = FindLevel(chapterId, level);

            // Game modes other than these three start no battle, yet the lines below still run
            // against the existing Data.
            switch (levelStaticData.GameMode)
            {
                case Zaltanix.ZombiesWar.Gameplay.EGameMode.FightSurvivors:
                    _battleSystem.BattleSurvivorsCampaignLevel(chapterId, level, levelStaticData.Bot, levelStaticData.Scene);
                    break;
                case Zaltanix.ZombiesWar.Gameplay.EGameMode.SurviveHorde:
                    _battleSystem.BattleHordeCampaignLevel(chapterId, level, levelStaticData.Difficulty, levelStaticData.Seed, levelStaticData.SpawnMask, levelStaticData.Scene);
                    break;
                case Zaltanix.ZombiesWar.Gameplay.EGameMode.KillBoss:
                    _battleSystem.BattleBossCampaignLevel(chapterId, level, levelStaticData.Difficulty, levelStaticData.Seed, levelStaticData.SpawnMask, levelStaticData.Scene);
                    break;
            }

            // Set after the Battle* call because that call replaces Data; setting it earlier would
            // mark the discarded object.
            _battleSystem.Data.HasBeenCompletedBefore = IsCompleted(chapterId, level);

            SendLevelStartedAnalytic(chapterId, level);
        }

        public void Finish(string chapterId, int level, bool isVictory, Action<CallBattleEnd> onServerResponse = null)
        {
            // The outcome analytic is sent before the server call, whether or not that call
            // succeeds.
            OnPlayFinish(chapterId, level, isVictory);
            _battleSystem.FinishCampaignLevel(chapterId, level, isVictory, onServerResponse);
        }

        public void OnPlayFinish(string chapterId, int level, bool wasVictory)
        {
            if (wasVictory)
            {
                SendLevelFinishedWithVictoryAnalytic(chapterId, level);
            }
            else
            {
                SendLevelFinishedWithFailureAnalytic(chapterId, level);
            }
        }

        public int CalculateChapterProgres(string chapterId)
        {
            // A player with no progress record for the chapter counts as having cleared zero
            // levels.
            var progress = _dynamicModel.GetProgressByTemplateId(chapterId);
            if (progress == null)
            {
                return 0;
            }
            return progress.currentLevel;
        }

        private void SendLevelStartedAnalytic(string chapterId, int level)
        {
            var parameters = new Dictionary<string, string>
            {
                { "chapter", chapterId },
                { "level", level.ToString() }
            };
            // The event name is the level number under PvE/chapter/Started, with chapter and level
            // repeated as parameters. The finish analytics use Win or Lose in place of Started.
            string[] designs = { "PvE", chapterId, "Started" };
            var designEvent = new DesignEvent(level.ToString(), parameters, designs, _userController.GetUserCurrentLevel());

            _analytics.SendEvent(designEvent);
        }

        private void SendLevelFinishedWithVictoryAnalytic(string chapterId, int level)
        {
            var parameters = new Dictionary<string, string>
            {
                { "chapter", chapterId },
                { "level", level.ToString() }
            };
            string[] designs = { "PvE", chapterId, "Win" };
            var designEvent = new DesignEvent(level.ToString(), parameters, designs, _userController.GetUserCurrentLevel());

            _analytics.SendEvent(designEvent);
        }

        private void SendLevelFinishedWithFailureAnalytic(string chapterId, int level)
        {
            var parameters = new Dictionary<string, string>
            {
                { "chapter", chapterId },
                { "level", level.ToString() }
            };
            string[] designs = { "PvE", chapterId, "Lose" };
            var designEvent = new DesignEvent(level.ToString(), parameters, designs, _userController.GetUserCurrentLevel());

            _analytics.SendEvent(designEvent);
        }
    }
}
