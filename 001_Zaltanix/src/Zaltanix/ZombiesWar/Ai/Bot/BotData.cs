/*
 * Holds the state and tuning a Bot works with: config-driven weights, the hand and rival decks,
 * rival characters in play, and the water pool that BotController updates. Cost and position
 * lookups go through the CharactersController, by card name or character id. Advantage scores come
 * from the static game model.
 */
using System.Collections.Generic;
using Zaltanix.ZombiesWar.Controllers;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombieWar.Model.Characters;
using Zaltanix.ZombiesWar.Model;
using UnityEngine;
using Zaltanix.ZombieWar.Game.Model;

namespace Zaltanix.ZombiesWar.Ai.Bot
{
    /// <summary>
    /// contaimns information for the bot to use
    /// </summary>
    public class BotData
    {
        private ZombieWarGameStaticModel _gameStaticModel;
        private BotConfig _botConfig;
        private CharactersController _charactersController;
        /// <summary>
        /// Aggressiveness from the config splits into AttackValue and DefenseValue, which always
        /// sum to 1; 0.7 gives attack 0.7 and defense 0.3.
        /// </summary>
        public float Agressiveness
        {
            get { return _botConfig.Aggressiveness; }
        }
        public List<CharacterGameplayModel> RivalCardsInGame { get; set; }

        public float WaterCostValue
        {
            get { return _botConfig.WaterCostValue; }
        }
        public float WaterMissingValue
        {
            get { return _botConfig.WaterMissingValue; }
        }
        public float RivalDeckCardValue
        {
            get { return _botConfig.RivalDeckCardValue; }
        }

        /// <summary>
        /// Kept between 0 and 10 by BotController's AddWater and UseWater.
        /// </summary>
        public float CurrentWater;
        /// <summary>
        /// A multiplier on incoming water; BotController lowers it below 1 during the player's
        /// losing streak.
        /// </summary>
        public float WaterGenerationRatio { get; set; }

        public DeckModel RivalDeck { get; set; }
        public DeckModel HandDeck { get; set; }

        public float DefenseValue
        {
            get
            {
                return 1 - Agressiveness;
            }
        }
        public float AttackValue
        {
            get
            {
                return Agressiveness;
            }
        }

        public float ExtraThinkingTime
        {
            get { return _botConfig.extra_think_time; }
        }

        /// <summary>
        /// returns the water that the hand needs use at the moment
        /// </summary>
        /// <returns></returns>
        public float GetWaterPending(string cardName)
        {
            // Only whole water counts: cost 5 with 3.8 water gives 5 - 3 = 2 still needed. A
            // negative result means there is water to spare.
            return GetCostOf(cardName) - Mathf.FloorToInt(CurrentWater);
        }

        /// <summary>
        /// returns the water that the card costs
        /// </summary>
        /// <returns></returns>
        public int GetCostOf(string cardName)
        {
            return _charactersController.FindDefinition(cardName).WaterCost;
        }

        public int GetCostOf(int rivalId)
        {
            // Maps a character id to its template id, then prices that template as a card.
            string cardId = _charactersController.FindCharacterController(rivalId).Model.TemplateId;
            return GetCostOf(cardId);
        }

        public Vector3 GetPositionOf(int rivalId)
        {
            return _charactersController.FindCharacterController(rivalId).transform.position;
        }

        public Vector3 GetRandomLaunchPosition()
        {
            return Vector3.zero;
        }

        public float GetAdvandage(string a, string b)
        {
            return _gameStaticModel.GetBotAdvantage(a,b);
        }

        public BotData(ZombieWarGameStaticModel _gameStaticModel, CharactersController _charactersController, BotConfig _config)
        {
            this._gameStaticModel = _gameStaticModel;
            _botConfig = _config;
            this._charactersController = _charactersController;
            // Starts at full water generation; BotController applies any streak penalty after
            // construction.
            WaterGenerationRatio = 1f;
        }
    }
}
