/*
 * Describes a chapter as parallel per-level arrays read from JSON and assembles one level's
 * settings into a Level struct on demand. Every array is read at the same index, so each must have
 * at least as many entries as Scenes, which alone sets the level count. GetLevel clamps the
 * requested index, copies that column of values, and turns the one-based zombie values into
 * zero-based spawn levels. It also blanks the final level's first-time reward, which
 * CompleteRewardResource and CompleteRewardAmount report instead as the chapter's completion
 * reward.
 */
using System;
using Zaltanix.ZombiesWar.Gameplay;
using UnityEngine;
using Zaltanix.Frameworks.MVC;
using static Zaltanix.ZombiesWar.Systems.GameModeGenerator;
using Newtonsoft.Json;

namespace Zaltanix.ZombieWar.Game.Model
{
    public class ChapterStaticModel : IModel
    {
        /// <summary>
        /// One level's settings flattened from the chapter arrays; GetLevel fills it.
        /// </summary>
        public struct Level
        {
            public string Id;
            public int Index;
            public EGameMode GameMode;
            public string Scene;
            public int FuelCost;
            public int GoldReward;
            public int Difficulty;
            public string FirstTimeRewardResource;
            public int FirstTimeRewardAmount;
            public int Seed;
            public string Bot;
            public ZombiesSpawnMask SpawnMask;
        }

        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("scene")]
        public string[] Scenes;
        [JsonProperty("type")]
        public EGameMode[] GameModes;
        [JsonProperty("fuel_cost")]
        public int[] FuelCosts;
        [JsonProperty("gold_reward")]
        public int[] GoldRewards;
        [JsonProperty("first_time_reward_resource")]
        public string[] FirstTimeRewardResource;
        [JsonProperty("first_time_reward_amount")]
        public int[] FirstTimeRewardAmount;
        [JsonProperty("difficulty")]
        public int[] Difficulties;
        [JsonProperty("seed")]
        public int[] Seeds;
        [JsonProperty("bot")]
        public string[] Bots;

        /// <summary>
        /// Stored per level as a spawn level plus one; GetLevel subtracts one, so 0 in the data
        /// becomes -1 in the SpawnMask.
        /// </summary>
        [JsonProperty("normal_zombie")]
        public int[] HasNormalZombies;

        [JsonProperty("undead_zombie")]
        public int[] HasUndeaZombies;

        [JsonProperty("explosive_zombie")]
        public int[] HasExplosiveZombies;

        [JsonProperty("nemesis_zombie")]
        public int[] HasNemesisZombies;

        /// <summary>
        /// The other arrays are indexed up to this count without length checks of their own.
        /// </summary>
        public int LevelsCount {
            get { return this.Scenes.Length; }
        }

        /// <summary>
        /// Reads the last entry of the first-time reward array, the same entry GetLevel clears for
        /// the final level, so that reward is reported here rather than on the last level.
        /// </summary>
        public string CompleteRewardResource {
            get { return this.FirstTimeRewardResource[FirstTimeRewardResource.Length - 1]; }
        }

        public int CompleteRewardAmount {
            get { return this.FirstTimeRewardAmount[FirstTimeRewardAmount.Length - 1]; }
        }

        public Level GetLevel(int index)
        {
            // Out-of-range indices snap to the nearest level: 7 in a five-level chapter reads
            // index 4, and -2 reads index 0. With an empty Scenes array the clamp yields 0 or -1,
            // neither valid, and the array reads throw.
            index = Mathf.Clamp(index, 0, this.LevelsCount - 1);

            var level = new Level();
            // Level ids are one-based: chapter "c" at index 0 gives "c_1".
            level.Id = this.Id + "_" + (index + 1);
            level.Index = index;
            level.GameMode = this.GameModes[index];
            level.Scene = this.Scenes[index];
            level.FuelCost = this.FuelCosts[index];
            level.GoldReward = this.GoldRewards[index];
            level.FirstTimeRewardResource = this.FirstTimeRewardResource[index];
            level.FirstTimeRewardAmount = this.FirstTimeRewardAmount[index];
            level.Difficulty = this.Difficulties[index];
            level.Seed = this.Seeds[index];
            level.Bot = this.Bots[index];
            level.SpawnMask.NormalLevel = this.HasNormalZombies[index] - 1;
            level.SpawnMask.UndeadLevel = this.HasUndeaZombies[index] - 1;
            level.SpawnMask.ExplosiveLevel = this.HasExplosiveZombies[index] - 1;
            level.SpawnMask.NemesisLevel = this.HasNemesisZombies[index] - 1;

            if( index == this.Scenes.Length - 1) {
                level.FirstTimeRewardResource = string.Empty;
                level.FirstTimeRewardAmount = 0;
            }

            return level;
        }
    }
}
