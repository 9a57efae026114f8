/*
 * Runs the computer opponent during a battle. ResetBotData builds the deck, hand, BotData and Bot,
 * and it must run before Turn, Tick or AddWater, because they use _bot and _botData. Initialize
 * starts the clock that holds back the first decision by 3 to 6 seconds. Water arrives through
 * AddWater, and whenever the whole-unit amount changes, Turn may ask the Bot for its best action
 * with EndThinking as the callback. EndThinking spends water and plays the chosen cards, then
 * LaunchCards spawns them over the network with random delays. A one-second TimeOut cancels an
 * unanswered request, and Tick forces a turn after three seconds without one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.ZombieWar.Model.Characters;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Controllers;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Zaltanix.ZombiesWar.Ai.Bot
{
    /// <summary>
    /// this class is in charge of run the bot.
    /// </summary>
    public class BotController : MonoBehaviour, global::Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, Zenject.IInitializable
    {
        //Private bot
        private Bot _bot;
        /// <summary>
        /// Created by ResetBotData and passed to the Bot constructor. This class keeps its rival
        /// cards, hand and water up to date.
        /// </summary>
        private BotData _botData;
        private BotDeckController _deckController;

        //Zenject injection
        [Inject]
        private ZombieWarGameStaticModel _gameStaticModel;
        [Inject]
        private BattleData _battleData;
        [Inject]
        private BattleController _battleController;
        [Inject(Id = "localplayer")]
        private ZombiesWarUserModel _player;

        /// <summary>
        /// The whole water units seen at the last AddWater; a change in this value triggers Turn.
        /// </summary>
        private int _lastWaterValue;
        /// <summary>
        /// Reset by every Turn call and grown by Tick; once it passes 3 seconds, Tick cancels and
        /// retries.
        /// </summary>
        private float _secondsWithoutTurn = 0;
        /// <summary>
        /// The time of the last turn that got past the throttle; Turn waits ExtraThinkingTime after
        /// it.
        /// </summary>
        private float _lastThinkingTime;
        /// <summary>
        /// The earliest time the bot may act.
        /// </summary>
        private float _firstThinking;
        private bool isPaused;
        /// <summary>
        /// True while a GetBestAction request is outstanding, so Turn does not start a second one.
        /// </summary>
        private bool thinking;

        //Timers
        private WaitForSeconds timeOut = new WaitForSeconds(1);
        /// <summary>
        /// Set when EndThinking could afford the action; TimeOut cancels the Bot only while this is
        /// still false.
        /// </summary>
        bool endCallback;
        private BotAction lastBotAction;
        private Coroutine _timeOutRoutine;

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Initialize the botController and setup parameters.
        /// </summary>
        public void Initialize()
        {
            if (!IsInitialized)
            {
                IsInitialized = true;
                // For example, Initialize at time 10 allows the first turn no earlier than 13 to
                // 16.
                _firstThinking = Time.time + Random.Range(3f, 6f);
                _lastThinkingTime = Time.time;
                isPaused = false;
            }
        }

        /// <summary>
        /// cancel bot and stop coroutines
        /// </summary>
        public void StopBot()
        {
            // Cancels any pending Bot request; stopping all coroutines also ends TimeOut and any
            // card launches in progress.
            if (_bot != null)
                _bot.Cancel();

            StopAllCoroutines();
        }

        public void PauseBot()
        {
            isPaused = true;
            // Pausing halts the timeout but not a running LaunchCards, which waits in place while
            // paused. After this, only EndThinking or Tick clear thinking.
            if (_timeOutRoutine != null)
                StopCoroutine(_timeOutRoutine);
        }

        public void ResumeBot()
        {
            isPaused = false;
        }

        /// <summary>
        /// reset and generate bot
        /// </summary>
        /// <param name="playerDeck"></param>
        public void ResetBotData(DeckModel playerDeck)
        {
            // Order matters: the hand drawn by the deck controller seeds HandDeck, and the Bot is
            // created only after BotData is filled.
            _deckController = new BotDeckController(new DeckModel(_battleData.Bot.Deck));
            _botData = new BotData(_gameStaticModel, _battleController.Characters, _gameStaticModel.BotList[_battleData.Bot.Id]);
            _botData.RivalDeck = playerDeck;
            _botData.HandDeck = new DeckModel(_deckController.GetHand());
            if (_player.streak < 0)
            {
                // A losing streak slows the bot's water. Streak -2 gives 1 - 0.3 = 0.7, and streak
                // -6 or lower hits the 0.1 floor.
                _botData.WaterGenerationRatio = 1 - (Mathf.Abs(_player.streak) * 0.15f);
                if (_botData.WaterGenerationRatio < 0.1f)
                {
                    _botData.WaterGenerationRatio = 0.1f;
                }
            }
            _bot = new Bot(_botData);
            _botData.CurrentWater = _battleData.WaterInitialAmount;
        }

        /// <summary>
        /// start your turn if last turn was more then botData.ExtraThinkingTime
        /// </summary>
        public void Turn()
        {
            // Any call resets the Tick watchdog, even when Turn returns early below.
            _secondsWithoutTurn = 0;

            if (Time.time < _firstThinking)
                return;

            // Throttle: with ExtraThinkingTime 2 and a last turn at 20, calls before 22 return
            // here without updating _lastThinkingTime.
            if (_lastThinkingTime + _botData.ExtraThinkingTime > Time.time)
                return;

            _lastThinkingTime = Time.time;
            // A paused bot still uses up the throttle slot, because _lastThinkingTime was updated
            // above.
            if (isPaused)
                return;
            //update rival cars
            var rivalInGame = new List<CharacterGameplayModel>();
            foreach (var rival in _battleController.Characters._spawnedCharacters)
            {
                // Collects the characters friendly to the player faction, that is the player's
                // side, as the bot's rivals.
                if (_battleController.Factions.AreFriends(_battleController.PlayerFaction, rival.Value.Model.Faction))
                {
                    rivalInGame.Add(rival.Value.Model);
                }
            }
            _botData.RivalCardsInGame = rivalInGame;

            if (!thinking)
            {
                thinking = true;
                endCallback = false;
                _bot.GetBestAction(EndThinking);
                // After one second TimeOut cancels the request unless EndThinking already accepted
                // an action, and it clears thinking either way.
                _timeOutRoutine = StartCoroutine(TimeOut());
            }
        }

        #region Mono

        private IEnumerator TimeOut()
        {
            yield return timeOut;
            if (!endCallback)
            {
                _bot.Cancel();
            }
            thinking = false;
            endCallback = false;
        }

        #endregion

        #region BotEnd

        protected void EndThinking(BotAction action)
        {
            lastBotAction = action;
            List<VU> listRespawn = new List<VU>();
            int waterCost = 0;

            // The total is checked first, so the action is all or nothing: two cards costing 3 and
            // 4 with 6 water play neither.
            foreach (var vuCard in action.vus)
            {
                waterCost += _botData.GetCostOf(vuCard.cardName);
            }
            if (waterCost <= _botData.CurrentWater)
            {
                endCallback = true;
                foreach (var vuCard in action.vus)
                {
                    listRespawn.Add(vuCard);
                    _deckController.PlayCard(vuCard.cardName);
                    // UseWater clamps the result to 0 to 10 and only records the spend once
                    // IsInitialized is set.
                    UseWater(_botData.GetCostOf(vuCard.cardName));
                }
                _botData.HandDeck.CardNames = _deckController.GetHand();
            }
            // This also runs when the action was unaffordable; the list is then empty and the
            // coroutine ends at once.
            StartCoroutine(LaunchCards(listRespawn));
            thinking = false;
        }

        private IEnumerator LaunchCards(List<VU> cardList)
        {
            foreach (var vuCard in cardList)
            {
                // Waits a random 0.3 to 2 seconds before each card, then waits out any pause.
                yield return new WaitForSeconds(Random.Range(0.3f, 2f));//random
                while (isPaused)
                    yield return null;
                var card = vuCard.cardName;

                Vector3 position = vuCard.spwanPositon;

                // A NaN spawn position from the Bot is replaced by a random point on the enemy
                // spawn plane.
                if (float.IsNaN(position.x) || float.IsNaN(position.y) || float.IsNaN(position.z))
                {
                    position = _battleController.EnemyFaction.SpawnArea.Plane.GetRandomPointInPlane();
                }

                Vector3 random = _battleController.EnemyFaction.SpawnArea.Plane.GetRandomPointInPlane();
                // Averages the converted chosen point with a random one. If the converted point is
                // (2,0,4) and the random one is (0,0,0), the drop point is (1,0,2).
                Vector3 finalPosition = (_battleController.EnemyFaction.SpawnArea.ConvertToPointInside(position) + random) / 2;
                var _cardTemplate = (ZombiesWarCharacterStaticModel)_gameStaticModel.GetCharacter(card);

                // Horde members scatter within a square of half-width 0.2 per member; 5 members
                // give ±1 on x and z.
                var radius = 0.2f * _cardTemplate.HordeCount;

                for (int i = 0; i < _cardTemplate.HordeCount; i++)
                {
                    // Each member is scheduled 0.05 seconds after the previous one, starting at
                    // the network's NextSafeTime.
                    double creationTime = _battleController.Network.NextSafeTime + i * 0.05f;
                    Vector3 targetPosition = finalPosition + Vector3.right * Random.Range(-radius, radius) + Vector3.forward * Random.Range(-radius, radius);
                    // A spell card is cast at the point, as the player's card casts it.
                    if (_cardTemplate.Type == ECardType.Spell)
                    {
                        // Spell cards send one cast RPC per horde member and skip the spawn call.
                        _battleController.Network.photonView.RPC("RPCCastSpell", PhotonTargets.All, _battleController.Characters.GenerateGUID(_battleController.Factions.FindFaction(1)),
                            creationTime, card, _battleData.Bot.CardsLevels[card], Vector3.zero, targetPosition, 1, false, false);
                        continue;
                    }
                    // PhotonTargets.All makes the sending client run the spawn as well.
                    _battleController.Network.photonView.RPC("RPCSpawnCharacter"
                        , PhotonTargets.All
                        , _battleController.Characters.GenerateGUID(_battleController.Factions.FindFaction(1))
                        , 1
                        , card
                        , _battleData.Bot.CardsLevels[card]
                        , targetPosition
                        , new Vector3(-1, 0, 0)
                        , new Vector3(-13, 0.01f, 0.1f)
                        , creationTime
                        , false
                        , false);
                }
                // Adds a further 1 to 3 seconds after each card's horde.
                yield return new WaitForSeconds(Random.Range(1f, 3f));//random
            }
        }

        #endregion

        public void AddWater(float amount)
        {
            if (IsInitialized)
            {
                // Incoming water is scaled by the streak ratio; 0.5 water at ratio 0.7 adds 0.35
                // before clamping to 0 to 10.
                amount *= _botData.WaterGenerationRatio;
                _botData.CurrentWater = Mathf.Clamp(_botData.CurrentWater + amount, 0, 10);
                // Turn is tried only when the floored amount changes: 2.9 to 3.2 triggers it, but
                // 3.2 to 3.6 does not.
                if (_lastWaterValue != Mathf.FloorToInt(_botData.CurrentWater))
                {
                    Turn();
                    _lastWaterValue = Mathf.FloorToInt(_botData.CurrentWater);
                }
            }
        }

        public void UseWater(float amount)
        {
            if (IsInitialized)
            {
                _botData.CurrentWater = Mathf.Clamp(_botData.CurrentWater - amount, 0, 10);
            }
        }

        /// <summary>
        /// bot update
        /// </summary>
        /// <param name="networkTime"></param>
        /// <param name="deltaTime"></param>
        public void Tick(double networkTime, float deltaTime)
        {
            _secondsWithoutTurn += deltaTime;

            // Watchdog: after more than 3 seconds without a Turn call, the pending request is
            // cancelled and a turn is forced.
            if (_secondsWithoutTurn > 3)
            {
                _bot.Cancel();
                endCallback = false;
                thinking = false;
                Turn();
            }
        }
    }
}
