/*
 * Holds the setup and the outcome of one battle as public fields that the battle flow writes and
 * reads directly. The constructor runs Reset, so a new instance and a reset one start from the
 * same defaults. Reset is what clears a finished battle's values before the next battle is set up.
 */
namespace Zaltanix.ZombiesWar.Gameplay
{
    /// <summary>
    /// The one battle's setup and outcome, shared through DI by the systems that start a battle,
    /// the battle scene's controllers and the end flow.
    /// </summary>
    public class BattleData
    {
        public enum ResultType
        {
            Win,
            Lose,
            Draw
        }

        /// <summary>
        /// Sides are numbered 0 and 1; EnemySide is derived from this value.
        /// </summary>
        public int MySide;
        public bool IsOnline;
        public bool IsEnemyRemotePlayer;
        public bool IsMatchReady;
        public bool IsMapEvent;
        public bool ForceBot;
        public bool InFinishFlow;
        public bool BattleFinished;
        public bool IsDeckForced;
        public bool IsResultForced;
        public bool HasBeenCompletedBefore;

        public string[] ForcedDeck;
        public string[] ForcedDeckInitialShuffle;
        public ResultType ForcedResult;
        public ResultType Result;
        public EGameMode GameMode;
        public float BattleElapsedTime;

        public string PlayerVehicleType;
        public string PlayerVehicleTurretType;
        public string PlayerTurretsType;
        public string EnemyVehicleType;
        public string EnemyVehicleTurretType;
        public string EnemyTurretsType;

        public HordeGameModeData HordeGameMode;
        public BossGameModeData BossGameMode;
        public BotData Bot;

        public string ChapterId;
        public int ChapterLevel;
        public int Difficulty;
        public string Scenario;
        public string levelPrefab;
        public string arenaId;
        public string errorMessage;
        public string LastBattleToken;

        public int WaterInitialAmount;
        public int WaterCapacity;
        public float WaterProductionRate;

        public BattleData()
        {
            Reset();
        }

        public int EnemySide
        {
            // Any value other than 0 maps to 0, so MySide 0 gives enemy side 1 and MySide 1 gives
            // enemy side 0.
            get { return MySide == 0 ? 1 : 0; }
        }

        /// <summary>
        /// A bot battle: the enemy is played on this device by a generated bot.
        /// </summary>
        public bool IsBot
        {
            // Reads Bot.Deck, so Bot must not be null; the constructor and Reset both give it a
            // new BotData.
            get { return !IsEnemyRemotePlayer && Bot.Deck != null; }
        }

        public void Reset()
        {
            MySide = 0;
            IsOnline = false;
            IsEnemyRemotePlayer = false;
            IsMatchReady = false;
            IsMapEvent = false;
            ForceBot = false;
            InFinishFlow = false;
            BattleFinished = false;
            IsDeckForced = false;
            IsResultForced = false;
            HasBeenCompletedBefore = false;
            ForcedDeck = null;
            ForcedDeckInitialShuffle = null;
            // Both the forced and the actual result stay Lose until the battle sets them.
            ForcedResult = ResultType.Lose;
            Result = ResultType.Lose;
            GameMode = EGameMode.Normal;
            BattleElapsedTime = 0f;
            // New mode and bot objects are created instead of cleared, so anything still holding
            // the previous objects keeps the old battle's values.
            HordeGameMode = new HordeGameModeData();
            BossGameMode = new BossGameModeData();
            Bot = new BotData();
            ChapterId = null;
            ChapterLevel = 0;
            Difficulty = 0;
            // These scene and prefab names stay in place until the battle's setup overwrites them.
            Scenario = "BattleZone1";
            levelPrefab = "LocalGameActions";
            arenaId = null;
            errorMessage = null;
            LastBattleToken = null;
            // Water starts at 5 with a cap of 10 and a production rate of 0.5 unless the battle's
            // setup overwrites these values.
            WaterInitialAmount = 5;
            WaterCapacity = 10;
            WaterProductionRate = 0.5f;
        }
    }
}
