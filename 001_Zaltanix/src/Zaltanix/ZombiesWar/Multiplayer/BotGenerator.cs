/*
 * Builds a bot opponent from the static bot configurations and the local player's profile.
 * GetRandomBot or FindBot picks a configuration. SetBotData then fills the battle data's bot with
 * a name, an Elo near the player's, a deck of up to eight cards and per-card levels near the
 * player's squad average. A longer win streak raises the bot's Elo and card levels and also limits
 * which configurations can be picked.
 */
using System.Collections.Generic;
using Zaltanix.ZombiesWar.Ai.Bot;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Utils;
using Zenject;

namespace Zaltanix.ZombiesWar.Multiplayer
{
    public class BotGenerator
    {
        private BattleData _battleData;
        private ZombieWar.Game.Model.ZombieWarGameStaticModel _staticModel;
        private ZombiesWarUserModel _player;
        private ZombiesWarUserController _userController;
        private ZombiesWarGameDynamicModel _dynamicModel;

        public BotGenerator(
            ZombiesWarUserController userController,
            ZombieWar.Game.Model.ZombieWarGameStaticModel staticModel,
            [Inject(Id = "localplayer")] ZombiesWarGameDynamicModel dynamicModel,
            BattleData battleData
        )
        {
            _staticModel = staticModel;
            _userController = userController;
            _battleData = battleData;
            _dynamicModel = dynamicModel;
            _player = (ZombiesWarUserModel)_userController.View.Model;
        }

        /// <summary>
        /// Scans the bot list by key and returns null when no key matches.
        /// </summary>
        public BotConfig FindBot(string botId)
        {
            foreach (var pair in _staticModel.BotList)
                if (pair.Key == botId)
                    return pair.Value;
            return null;
        }

        public BotConfig GetRandomBot(
            BotConfig.EType type = BotConfig.EType.Arena,
            string arenaId = "none"
        )
        {
            // Keeps bots of the requested type whose streak bounds, both inclusive, contain the
            // player's streak. An arena id of "none" skips the arena check; any other id requires
            // the arena's variant to lie within arena_range[0] to arena_range[1] inclusive. One of
            // the remaining bots is picked uniformly.
            var botList = new List<BotConfig>();
            foreach (var i in _staticModel.BotList.Keys)
            {
                var botConfig = _staticModel.BotList[i];
                if (botConfig.type != type)
                    continue;
                if (arenaId != "none")
                {
                    var aVariant = _staticModel.arenas[arenaId].variant;
                    if (aVariant < botConfig.arena_range[0] || aVariant > botConfig.arena_range[1])
                        continue;
                }

                if (_player.streak >= botConfig.min_streak && _player.streak <= botConfig.max_streak)
                    botList.Add(botConfig);
            }

            var bot = botList[UnityEngine.Random.Range(0, botList.Count)];
            return bot;
        }

        protected int GetPlayerAverageSquadLevel()
        {
            var result = 0;
            var count = 0;
            // Empty squad slots are skipped and do not count toward the average. Integer division
            // rounds down, so levels 3, 4 and 4 give 3.
            foreach (var id in _userController.CurrentSquad)
                if (!string.IsNullOrEmpty(id))
                {
                    result += _dynamicModel.GetCharacter(id).level;
                    count++;
                }

            return result / count;
        }

        public BattleData SetBotData(BattleData battleData, BotConfig botConfig)
        {
            battleData.Bot.Id = botConfig.id;
            battleData.Bot.Name = GenerateBotName(botConfig);
            battleData.Bot.Elo = GenerateBotElo(botConfig);
            battleData.Bot.Deck = GenerateBotDeck(botConfig);
            // Reads the deck assigned on the line above, so these two steps must stay in this
            // order.
            battleData.Bot.CardsLevels = CalculateDeckLevels(battleData.Bot.Deck, botConfig);

            return battleData;
        }

        private string GenerateBotName(BotConfig botConfig)
        {
            var nick = botConfig.valid_names.Random();
            return GenerateBotVisualNick(nick);
        }

        private static string GenerateBotVisualNick(string nick)
        {
            // The suffix after '#' comes from the last four characters of the nick's hash code as
            // text.
            var sequence = nick.GetHashCode().ToString();
            var start = sequence.Length - 4;
            if (start < 0)
                start = 0;
            sequence = sequence.Substring(start, 4);
            while (sequence.Length < 4)
                sequence = "0" + sequence;
            var name = nick + "#" + sequence;
            return name;
        }

        private int GenerateBotElo(BotConfig botConfig)
        {
            // The range is the player's Elo ±10, shifted up 10 for each streak win. Unity's
            // integer Random.Range excludes the maximum, so Elo 1000 with streak 2 yields 1010 to
            // 1029.
            var minElo = _userController.View.Model.elo.Value - 10 + 10 * _player.streak;
            var maxElo = _userController.View.Model.elo.Value + 10 + 10 * _player.streak;
            var eloForNow = UnityEngine.Random.Range(minElo, maxElo);
            return eloForNow;
        }

        private string[] GenerateBotDeck(BotConfig botConfig)
        {
            var resultDeck = new List<string>();
            var freeSlotCharacters = new List<string>();

            // Arena variants start at 0, so adding 1 puts them on the scale of the characters'
            // unlock arena. Only bot-selectable characters unlocked by that arena enter the pool.
            var currentArena = _userController.GetCurrentArenaVariant() + 1;
            foreach (var ch in _staticModel.characters)
                if (ch.Value.IsSelectableByBot)
                    if (ch.Value.UnlockInArena <= currentArena)
                        freeSlotCharacters.Add(ch.Key);

            // Forced cards fill slots first and leave the pool, skipping "none" entries; forgotten
            // cards only leave the pool.
            foreach (var fc in botConfig.force_cards)
            {
                if (fc == "none")
                    continue;
                resultDeck.Add(fc);
                freeSlotCharacters.Remove(fc);
            }

            foreach (var fc in botConfig.forgotten_cards)
                if (fc != "none")
                    freeSlotCharacters.Remove(fc);
            // The remaining slots up to eight are filled by drawing from the pool without
            // replacement. If the pool runs out, the deck stays shorter than eight.
            var freeSlots = 8 - resultDeck.Count;
            for (var i = 0; i < freeSlots; i++)
            {
                if (freeSlotCharacters.Count <= 0)
                    continue;
                var c = UnityEngine.Random.Range(0, freeSlotCharacters.Count);
                resultDeck.Add(freeSlotCharacters[c]);
                freeSlotCharacters.RemoveAt(c);
            }

            return resultDeck.ToArray();
        }

        private Dictionary<string, int> CalculateDeckLevels(IEnumerable<string> deck, BotConfig botConfig)
        {
            var averageLevel = GetPlayerAverageSquadLevel();
            var streakForced = _player.streak;
            // force_min_streak raises the streak to a floor, and then any force_streak other than
            // -99 replaces it outright.
            if (streakForced < botConfig.force_min_streak)
                streakForced = botConfig.force_min_streak;
            if (botConfig.force_streak != -99)
                streakForced = botConfig.force_streak;
            averageLevel += streakForced;
            var result = new Dictionary<string, int>();
            foreach (var cardName in deck)
            {
                var maxLevel = _staticModel.GetCharacter(cardName).max_level;
                // Random.Range excludes the top value, so an adjusted average of 8 gives levels 6
                // to 9, clamped to 0 through max_level. Example: a squad average of 5 with streak
                // 1 and force_min_streak 3 gives 5 + 3 = 8.
                var cardLevel = UnityEngine.Mathf.Clamp(UnityEngine.Random.Range(averageLevel - 2, averageLevel + 2), 0, maxLevel);
                result.Add(cardName, cardLevel);
            }

            return result;
        }
    }
}
