// Stand-in for the game's own server: one player's state as the server keeps it.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GameServer
{
    public class User
    {
        public string id_user;
        public string nick;
        public int elo;
        public string arena_rank;
        public int streak;
        public Dictionary<string, int> resources = new Dictionary<string, int>();
        public string[][] squads;

        [JsonIgnore] public Character main_player;
        [JsonIgnore] public Dictionary<string, Character> characters = new Dictionary<string, Character>();
        [JsonIgnore] public Dictionary<string, Progress> progress = new Dictionary<string, Progress>();
        [JsonIgnore] public Dictionary<string, Quest> quests = new Dictionary<string, Quest>();
        [JsonIgnore] public Dictionary<string, Building> buildings = new Dictionary<string, Building>();
        [JsonIgnore] public Dictionary<string, int> statistics = new Dictionary<string, int>();
        [JsonIgnore] public string device;
        [JsonIgnore] public Battle battle;
    }

    public class Character
    {
        public string id;
        public string templateId;
        public int level;
        public int fragments;
    }

    public class Building
    {
        public string id;
        public string templateId;
        public int level;
        public int lastProductionTime;
    }

    public class Progress
    {
        public string templateId;
        public int currentLevel;
    }

    public class Quest
    {
        public string id;
        public string template_id;
        public bool completed;
        public bool claimed;
        public int[] goal_start_amount;
        public int[] goal_current_amount;
        [JsonIgnore] public string[] reward_resource;
        [JsonIgnore] public int[] reward_amount;
    }

    public class Battle
    {
        public string token;
        public string kind;
        public string enemyId;
        public int enemyElo;
        public string arena;
        public string chapter;
        public int level;
    }
}
