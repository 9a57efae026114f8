/*
 * Builds the BattleData a battle starts from, with one static builder per mode: online arena,
 * arena against a random bot, fight against a named bot, horde survival, boss fight, and map-event
 * variants of the last three. Each builder calls Reset on the caller's BattleData, overwrites the
 * mode flags and hands back a BattleData. The arena, horde and boss builders return the very
 * instance they were given. Horde and boss battles also get spawn areas from per-type helpers that
 * combine difficulty, seed and a ZombiesSpawnMask, plus a fixed phase timeline. For map events,
 * the spawn mask itself is derived from difficulty by the GenerateSpawnMask helpers.
 */
using UnityEngine;
using Zaltanix.ZombiesWar.Ai.Bot;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Multiplayer;

namespace Zaltanix.ZombiesWar.Systems
{
    public static class GameModeGenerator
    {
        /// <summary>
        /// Sets up an online match against a remote player: IsOnline and IsEnemyRemotePlayer are
        /// true and IsMatchReady starts false. MySide is not assigned here, unlike in the offline
        /// builders, which put the local player on side 0.
        /// </summary>
        public static BattleData GenerateBattleDataForArenaMode(BattleData data, string arenaId, string scene = "BattleZone1")
        {
            // Reset comes before every assignment, so nothing it does can overwrite the values set
            // below.
            data.Reset();
            
            data.GameMode = EGameMode.Normal;
            data.Scenario = scene;
            data.IsOnline = true;
            data.IsMatchReady = false;
            data.IsEnemyRemotePlayer = true;
            data.InFinishFlow = false;
            data.arenaId = arenaId;
            
            return data;
        }
        
        /// <summary>
        /// Offline arena battle. The flags match the online arena except that IsOnline and
        /// IsEnemyRemotePlayer are false and MySide is 0. The opponent is a bot drawn at random for
        /// this arena.
        /// </summary>
        public static BattleData GenerateBattleDataForArenaBotMode(BattleData data, string arenaId, BotGenerator botGenerator, string scene = "BattleZone1")
        {
            data.Reset();

            data.GameMode = EGameMode.Normal;
            data.MySide = 0;
            data.Scenario = scene;
            data.arenaId = arenaId;
            data.IsOnline = false;
            data.IsMatchReady = false;
            data.IsEnemyRemotePlayer = false;
            data.InFinishFlow = false;
            data.arenaId = arenaId;

            // The bot is drawn from the Arena-type bots for this arenaId, and SetBotData then
            // receives both the prepared data and that config.
            var botConfig = botGenerator.GetRandomBot(BotConfig.EType.Arena, arenaId);
            botGenerator.SetBotData(data, botConfig);

            return data;
        }

        /// <summary>
        /// Unlike the arena bot builder, the opponent is looked up by botId rather than drawn at
        /// random. ForceBot is set, and the level prefab is LocalGameActions.
        /// </summary>
        public static BattleData GenerateBattleDataForFightSurvivorsMode(BattleData data, BotGenerator botGenerator, string botId, string scenarioName = "BattleZone1")
        {
            data.Reset();
            
            data.GameMode = EGameMode.FightSurvivors;
            data.levelPrefab = "LocalGameActions";
            data.MySide = 0;
            data.Scenario = scenarioName;
            data.IsOnline = false;
            data.IsEnemyRemotePlayer = false;
            data.ForceBot = true;
            data.IsResultForced = false;

            var botConfig = botGenerator.FindBot(botId);
            // Whatever SetBotData returns replaces data, so the caller gets that instance back.
            data = botGenerator.SetBotData(data, botConfig);

            return data;
        }

        /// <summary>
        /// Offline horde survival against waves only. Difficulty is stored on data and also drives
        /// the spawn amounts and cooldowns. The seed only widens the cooldown range, and the mask
        /// decides which zombie types appear and at what level.
        /// </summary>
        public static BattleData GenerateBattleDataForHordeMode(BattleData data, int difficulty, int seed, ZombiesSpawnMask spawnMask, string scenarioName = "HordeMode01")
        {
            data.Reset();

            data.GameMode = EGameMode.SurviveHorde;
            data.Difficulty = difficulty;
            data.MySide = 0;
            data.levelPrefab = "HordeModeController";
            data.Scenario = scenarioName;
            data.IsOnline = false;
            data.IsEnemyRemotePlayer = false;
            data.ForceBot = true;
            data.IsResultForced = false;
            data.HordeGameMode.SpawnAreas = GenerateSpawnDataForHordeMode(difficulty, seed, spawnMask);
            data.HordeGameMode.Phases = GeneratePhasesForHordeMode();

            return data;
        }
        
        /// <summary>
        /// These values are periods that fold the seed into a 0–1 fraction for the cooldown spread,
        /// with one period per zombie type. For example, seed 540 gives 540 % 270 = 0 for normal
        /// zombies (full spread of 5) but 540 % 720 = 540 for undead (t 0.75, spread floor(1.75) =
        /// 1).
        /// </summary>
        private static readonly float _procedural01 = 270;
        private static readonly float _procedural02 = 720;
        private static readonly float _procedural03 = 400;
        private static readonly float _procedural04 = 570;
        private static readonly float _procedural05 = 730;

        /// <summary>
        /// Returns four areas at fixed indices: normal, undead, explosive, nemesis. Every helper
        /// gets the same difficulty, seed and mask; only the seed period differs per type.
        /// </summary>
        public static SpawnAreaData[] GenerateSpawnDataForHordeMode(int difficulty, int seed, ZombiesSpawnMask spawnMask)
        {
            SpawnAreaData[] spawnData = new SpawnAreaData[4];
            spawnData[0] = GenerateHordeModeZombiesData(difficulty, seed, spawnMask);
            spawnData[1] = GenerateHordeModeUndeadZombieData(difficulty, seed, spawnMask);
            spawnData[2] = GenerateHordeModeExplosiveZombieData(difficulty, seed, spawnMask);
            spawnData[3] = GenerateHordeModeNemesisZombieData(difficulty, seed, spawnMask);

            return spawnData;
        }

        /// <summary>
        /// For difficulty 10 and seed 135: MaxAmount = 3 + floor(8 / 2) = 7, MinCooldown = 10 −
        /// floor(Lerp(0, 5, 0.5) = 2.5) = 8, and MaxCooldown = 8 + floor(Lerp(5, 0, 135 / 270 =
        /// 0.5)) = 10.
        /// </summary>
        private static SpawnAreaData GenerateHordeModeZombiesData(int difficulty, int seed, ZombiesSpawnMask spawnMask)
        {
            var value = new SpawnAreaData();
            value.CharacterType = "HORDE_MODE_ZOMBIE";
            value.MinAmount = 3;
            // The bonus grows by one every two difficulty levels. At difficulty 1 it is
            // floor(−0.5) = −1, so MaxAmount is 2.
            value.MaxAmount = value.MinAmount + Mathf.FloorToInt((difficulty - 2) / 2f);
            // Mathf.Lerp clamps its fraction to 0–1, so MinCooldown runs from 10 at difficulty 0
            // down to 5 at difficulty 20, and stays at 5 above that.
            value.MinCooldown = 10 - Mathf.FloorToInt(Mathf.Lerp(0, 5, (float)difficulty / 20));
            // The spread is largest when seed % 270 is 0. A negative seed gives a negative
            // remainder, which Lerp clamps to 0, so it also produces the full spread of 5.
            value.MaxCooldown = value.MinCooldown + Mathf.FloorToInt(Mathf.Lerp(5, 0, (float)(seed % _procedural01) / _procedural01));
            value.MinLevel = spawnMask.NormalLevel;
            value.MaxLevel = spawnMask.NormalLevel;
            value.MinRadius = 1;
            value.MaxRadius = 6;

            // The area stays in the array with zero amounts, so index 0 keeps meaning normal
            // zombies even when the type is disabled.
            if (!spawnMask.HasNormal)
            {
                value.MinAmount = 0;
                value.MaxAmount = 0;
            }
            
            return value;
        }

        /// <summary>
        /// For difficulty 10: MaxAmount = 2 + floor(9 × 0.33 = 2.97) = 4, and MinCooldown = 15 −
        /// floor(3.5) = 12. The seed adds up to 7 more to MaxCooldown.
        /// </summary>
        private static SpawnAreaData GenerateHordeModeUndeadZombieData(int difficulty, int seed, ZombiesSpawnMask spawnMask)
        {
            var value = new SpawnAreaData();
            value.CharacterType = "HORDE_MODE_UNDEAD";
            value.MinAmount = 2;
            value.MaxAmount = value.MinAmount + Mathf.FloorToInt((difficulty - 1) * 0.33f);
            value.MinCooldown = 15 -  Mathf.FloorToInt(Mathf.Lerp(0, 7, (float)difficulty / 20));
            value.MaxCooldown = value.MinCooldown +  Mathf.FloorToInt(Mathf.Lerp(7, 0, (float)(seed % _procedural02) / _procedural02));
            value.MinLevel = spawnMask.UndeadLevel;
            value.MaxLevel = spawnMask.UndeadLevel;
            value.MinRadius = 1;
            value.MaxRadius = 5;

            if (!spawnMask.HasUndead)
            {
                value.MinAmount = 0;
                value.MaxAmount = 0;
            }
            
            return value;
        }

        /// <summary>
        /// For difficulty 10: MaxAmount = 3 + floor(7 × 0.5) = 6, and MinCooldown = 8 − floor(1.5)
        /// = 7. The seed adds up to 3 to MaxCooldown.
        /// </summary>
        private static SpawnAreaData GenerateHordeModeExplosiveZombieData(int difficulty, int seed, ZombiesSpawnMask spawnMask)
        {
            var value = new SpawnAreaData();
            value.CharacterType = "HORDE_MODE_EXPLOSIVE";
            value.MinAmount = 3;
            value.MaxAmount = value.MinAmount + Mathf.FloorToInt((difficulty - 3) * 0.5f);
            value.MinCooldown = 8 - Mathf.FloorToInt(Mathf.Lerp(0, 3, (float)difficulty / 20));
            value.MaxCooldown = value.MinCooldown +  Mathf.FloorToInt(Mathf.Lerp(3, 0, (float)(seed % _procedural03) / _procedural03));
            value.MinLevel = spawnMask.ExplosiveLevel;
            value.MaxLevel = spawnMask.ExplosiveLevel;
            value.MinRadius = 1;
            value.MaxRadius = 6;

            if (!spawnMask.HasExplosive)
            {
                value.MinAmount = 0;
                value.MaxAmount = 0;
            }

            return value;
        }

        /// <summary>
        /// For difficulty 10: MaxAmount = 1 + floor(1.5) = 2, and MinCooldown = 16 − floor(3) = 13.
        /// The boss builder uses the same formulas for this type.
        /// </summary>
        private static SpawnAreaData GenerateHordeModeNemesisZombieData(int difficulty, int seed, ZombiesSpawnMask spawnMask)
        {
            var value = new SpawnAreaData();
            value.CharacterType = "HORDE_MODE_NEMESIS";
            value.MinAmount = 1;
            value.MaxAmount = value.MinAmount + Mathf.FloorToInt(difficulty * 0.15f);
            value.MinCooldown = 16 - Mathf.FloorToInt(Mathf.Lerp(0, 6, (float)difficulty / 20));
            value.MaxCooldown = value.MinCooldown +  Mathf.FloorToInt(Mathf.Lerp(6, 0, (float)(seed % _procedural04) / _procedural04));
            value.MinLevel = spawnMask.NemesisLevel;
            value.MaxLevel = spawnMask.NemesisLevel;
            value.MinRadius = 1;
            value.MaxRadius = 5;

            if (!spawnMask.HasNemesis)
            {
                value.MinAmount = 0;
                value.MaxAmount = 0;
            }
            
            return value;
        }

        /// <summary>
        /// Two phases: Initial from 0 to 120, then BattleEnd from 121 with no finish, since
        /// float.MaxValue is used as the end.
        /// </summary>
        private static PhasesController.PhaseSettings[] GeneratePhasesForHordeMode()
        {
            var phases = new PhasesController.PhaseSettings[2];
            var survivalPhase = new PhasesController.PhaseSettings
            {
                Phase = PhasesController.EPhase.Initial,
                StartTime = 0,
                FinishTime = 120
            };
            var finalPhase = new PhasesController.PhaseSettings
            {
                Phase = PhasesController.EPhase.BattleEnd,
                StartTime = 121,
                FinishTime = float.MaxValue
            };
            phases[0] = survivalPhase;
            phases[1] = finalPhase;

            return phases;
        }

        /// <summary>
        /// Same setup as horde mode, including the HordeModeController prefab and the default
        /// scene. The differences are the KillBoss game mode and that spawn areas and phases go
        /// into BossGameMode instead of HordeGameMode.
        /// </summary>
        public static BattleData GenerateBattleDataForBossMode(BattleData data, int difficulty, int seed, ZombiesSpawnMask spawnMask, string scenarioName = "HordeMode01")
        {
            data.Reset();

            data.GameMode = EGameMode.KillBoss;
            data.Difficulty = difficulty;
            data.MySide = 0;
            data.levelPrefab = "HordeModeController";
            data.Scenario = scenarioName;
            data.IsOnline = false;
            data.IsEnemyRemotePlayer = false;
            data.ForceBot = true;
            data.IsResultForced = false;
            data.BossGameMode.SpawnAreas = GenerateSpawnDataForBossMode(difficulty, seed, spawnMask);
            data.BossGameMode.Phases = GeneratePhasesForBossMode();

            return data;
        }

        /// <summary>
        /// The first four indices follow the horde order, and index 4 is the boss. The boss ignores
        /// the mask and is always present.
        /// </summary>
        public static SpawnAreaData[] GenerateSpawnDataForBossMode(int difficulty, int seed, ZombiesSpawnMask spawnMask)
        {
            SpawnAreaData[] spawnData = new SpawnAreaData[5];
            spawnData[0] = GenerateBossModeZombiesData(difficulty, seed, spawnMask);
            spawnData[1] = GenerateBossModeUndeadZombieData(difficulty, seed, spawnMask);
            spawnData[2] = GenerateBossModeExplosiveZombieData(difficulty, seed, spawnMask);
            spawnData[3] = GenerateBossModeNemesisZombieData(difficulty, seed, spawnMask);
            spawnData[4] = GenerateBossModeBossData(difficulty, seed);

            return spawnData;
        }
        
        /// <summary>
        /// For difficulty 10: MaxAmount = 5 + floor(8 / 4) = 7, and MinCooldown = 13 −
        /// floor(Lerp(0, 8, 0.5)) = 9. The seed adds up to 8. These zombies spawn within radius 3,
        /// which is tighter than in horde mode.
        /// </summary>
        private static SpawnAreaData GenerateBossModeZombiesData(int difficulty, int seed, ZombiesSpawnMask spawnMask)
        {
            var value = new SpawnAreaData();
            value.CharacterType = "HORDE_MODE_ZOMBIE";
            value.MinAmount = 5;
            value.MaxAmount = value.MinAmount + Mathf.FloorToInt((float)(difficulty - 2) / 4);
            value.MinCooldown = 13 - Mathf.FloorToInt(Mathf.Lerp(0, 8, (float)difficulty / 20));
            value.MaxCooldown = value.MinCooldown + Mathf.FloorToInt(Mathf.Lerp(8, 0, (float)(seed % _procedural01) / _procedural01));
            value.MinLevel = spawnMask.NormalLevel;
            value.MaxLevel = spawnMask.NormalLevel;
            value.MinRadius = 1;
            value.MaxRadius = 3;

            if (!spawnMask.HasNormal)
            {
                value.MinAmount = 0;
                value.MaxAmount = 0;
            }
            
            return value;
        }

        /// <summary>
        /// For difficulty 10: MaxAmount = 2 + floor(1.6) = 3, and MinCooldown = 18 − floor(4.5) =
        /// 14. The seed adds up to 9.
        /// </summary>
        private static SpawnAreaData GenerateBossModeUndeadZombieData(int difficulty, int seed, ZombiesSpawnMask spawnMask)
        {
            var value = new SpawnAreaData();
            value.CharacterType = "HORDE_MODE_UNDEAD";
            value.MinAmount = 2;
            value.MaxAmount = value.MinAmount + Mathf.FloorToInt(difficulty * 0.16f);
            value.MinCooldown = 18 - Mathf.FloorToInt(Mathf.Lerp(0, 9, (float)difficulty / 20));
            value.MaxCooldown = value.MinCooldown + Mathf.FloorToInt(Mathf.Lerp(9, 0, (float)(seed % _procedural02) / _procedural02));
            value.MinLevel = spawnMask.UndeadLevel;
            value.MaxLevel = spawnMask.UndeadLevel;
            value.MinRadius = 1;
            value.MaxRadius = 5;

            if (!spawnMask.HasUndead)
            {
                value.MinAmount = 0;
                value.MaxAmount = 0;
            }
            
            return value;
        }

        /// <summary>
        /// For difficulty 10: MaxAmount = 3 + floor(7 × 0.25 = 1.75) = 4, and MinCooldown = 12 −
        /// floor(3) = 9. The seed adds up to 6.
        /// </summary>
        private static SpawnAreaData GenerateBossModeExplosiveZombieData(int difficulty, int seed, ZombiesSpawnMask spawnMask)
        {
            var value = new SpawnAreaData();
            value.CharacterType = "HORDE_MODE_EXPLOSIVE";
            value.MinAmount = 3;
            value.MaxAmount = value.MinAmount + Mathf.FloorToInt((difficulty - 3) * 0.25f);
            value.MinCooldown = 12 - Mathf.FloorToInt(Mathf.Lerp(0, 6, (float)difficulty / 20));
            value.MaxCooldown = value.MinCooldown + Mathf.FloorToInt(Mathf.Lerp(6, 0, (float)(seed % _procedural03) / _procedural03));
            value.MinLevel = spawnMask.ExplosiveLevel;
            value.MaxLevel = spawnMask.ExplosiveLevel;
            value.MinRadius = 1;
            value.MaxRadius = 5;

            if (!spawnMask.HasExplosive)
            {
                value.MinAmount = 0;
                value.MaxAmount = 0;
            }

            return value;
        }

        private static SpawnAreaData GenerateBossModeNemesisZombieData(int difficulty, int seed, ZombiesSpawnMask spawnMask)
        {
            var value = new SpawnAreaData();
            value.CharacterType = "HORDE_MODE_NEMESIS";
            value.MinAmount = 1;
            value.MaxAmount = value.MinAmount + Mathf.FloorToInt(difficulty * 0.15f);
            value.MinCooldown = 16 - Mathf.FloorToInt(Mathf.Lerp(0, 6, (float)difficulty / 20));
            value.MaxCooldown = value.MinCooldown + Mathf.FloorToInt(Mathf.Lerp(6, 0, (float)(seed % _procedural04) / _procedural04));
            value.MinLevel = spawnMask.NemesisLevel;
            value.MaxLevel = spawnMask.NemesisLevel;
            value.MinRadius = 1;
            value.MaxRadius = 5;

            if (!spawnMask.HasNemesis)
            {
                value.MinAmount = 0;
                value.MaxAmount = 0;
            }
            
            return value;
        }
       
        /// <summary>
        /// A single boss whose cooldown of 9999 is far longer than the timed phases. Its level is
        /// derived from difficulty alone; neither the seed nor the mask is used.
        /// </summary>
        private static SpawnAreaData GenerateBossModeBossData(int difficulty, int seed)
        {
            var value = new SpawnAreaData();
            value.CharacterType = "HORDE_MODE_BOSS";
            value.MinAmount = 1;
            value.MaxAmount = 1;
            value.MinCooldown = 9999;
            value.MaxCooldown = 9999;
            // The boss level rises by one every four difficulty levels. For example, difficulty 10
            // gives floor(2.25) = 2, and difficulty 1 gives 0.
            value.MinLevel =  Mathf.FloorToInt((difficulty - 1) * 0.25f);
            value.MaxLevel = Mathf.FloorToInt((difficulty - 1) * 0.25f);
            value.MinRadius = 1;
            value.MaxRadius = 1;

            return value;
        }

        /// <summary>
        /// Three phases: Initial from 0 to 120, DoubleResources from 121 to 180, then BattleEnd
        /// from 181 onward.
        /// </summary>
        private static PhasesController.PhaseSettings[] GeneratePhasesForBossMode()
        {
            PhasesController.PhaseSettings[] phases = new PhasesController.PhaseSettings[3];
            var survivalPhase = new PhasesController.PhaseSettings
            {
                Phase = PhasesController.EPhase.Initial,
                StartTime = 0,
                FinishTime = 120
            };
            var doubleResourcesPhaseStart = new PhasesController.PhaseSettings
            {
                Phase = PhasesController.EPhase.DoubleResources,
                StartTime = 121,
                FinishTime = 180
            };
            var finalPhase = new PhasesController.PhaseSettings
            {
                Phase = PhasesController.EPhase.BattleEnd,
                StartTime = 181,
                FinishTime = float.MaxValue
            };
            phases[0] = survivalPhase;
            phases[1] = doubleResourcesPhaseStart;
            phases[2] = finalPhase;
            
            return phases;
        }
        
        /// <summary>
        /// Builds a normal fight-survivors battle, then marks it as a map event and sets the level
        /// prefab.
        /// </summary>
        public static BattleData GenerateBattleDataForSurvivorsMapEvent(BattleData data, BotGenerator botGenerator, string bot, string scene)
        {
            data = GenerateBattleDataForFightSurvivorsMode(data, botGenerator, bot, scene);
            data.IsMapEvent = true;
            data.levelPrefab = "LocalGameActions";
            return data;
        }
        
        public static BattleData GenerateBattleDataForHordeMapEvent(BattleData data, int difficulty, int seed, ZombiesSpawnMask spawnMask, string scene)
        {
            data = GenerateBattleDataForHordeMode(data, difficulty, seed, spawnMask, scene);
            data.IsMapEvent = true;
            return data;
        }

        public static BattleData GenerateBattleDataForBossMapEvent(BattleData data, int difficulty, int seed, ZombiesSpawnMask spawnMask, string scene)
        {
            data = GenerateBattleDataForBossMode(data, difficulty, seed, spawnMask, scene);
            data.IsMapEvent = true;
            return data;
        }
        
        /// <summary>
        /// Normal zombies unlock at difficulty 1 and the others later. Difficulty 5 gives Normal 4,
        /// Undead 0, Explosive 1, and Nemesis −1 (disabled). Nemesis first appears at difficulty
        /// 16.
        /// </summary>
        public static ZombiesSpawnMask GenerateSpawnMaskForHordeMapEvent(int difficulty)
        {
            ZombiesSpawnMask zombiesSpawnMask;
            zombiesSpawnMask.NormalLevel = difficulty -1;
            // difficulty / 3 is already integer division, so the result is truncated before
            // FloorToInt sees it.
            zombiesSpawnMask.UndeadLevel =  Mathf.FloorToInt(difficulty/3) - 1;
            zombiesSpawnMask.ExplosiveLevel =  Mathf.FloorToInt(difficulty/2) - 1;
            zombiesSpawnMask.NemesisLevel =  Mathf.FloorToInt(difficulty/16) - 1;

            return zombiesSpawnMask;
        }
        
        /// <summary>
        /// Same shape as the horde mask but with slower unlocks. Difficulty 5 gives Normal 4,
        /// Undead −1, Explosive 0 and Nemesis −1, and Nemesis appears only from difficulty 24.
        /// </summary>
        public static ZombiesSpawnMask GenerateSpawnMaskForBossMapEvent(int difficulty)
        {
            ZombiesSpawnMask zombiesSpawnMask;
            zombiesSpawnMask.NormalLevel = difficulty -1;
            zombiesSpawnMask.UndeadLevel =  Mathf.FloorToInt(difficulty/6) - 1;
            zombiesSpawnMask.ExplosiveLevel =  Mathf.FloorToInt(difficulty/4) - 1;
            zombiesSpawnMask.NemesisLevel =  Mathf.FloorToInt(difficulty/24) - 1;

            return zombiesSpawnMask;
        }
        
        /// <summary>
        /// Holds one spawn level per zombie type. A level of −1 or lower marks the type as absent,
        /// which zeroes its spawn amounts; level 0 still counts as present.
        /// </summary>
        public struct ZombiesSpawnMask
        {
            public int NormalLevel;
            public int UndeadLevel;
            public int ExplosiveLevel;
            public int NemesisLevel;
            
            public bool HasNormal => NormalLevel > -1;
            public bool HasUndead => UndeadLevel > -1;
            public bool HasExplosive => ExplosiveLevel > -1;
            public bool HasNemesis => NemesisLevel > -1;
        }
    }
}
