// Stand-in for the game's own server: the starting data and rules it plays by (GameServer.settings.json).
using System.Collections.Generic;

namespace GameServer
{
    public partial class Settings
    {
        public int port = 8080;
        public int startingElo = 1200;
        public string mainPlayerTemplate;
        public Dictionary<string, int> startingResources = new Dictionary<string, int>();
        public List<string> startingCharacters = new List<string>();
        public string premiumResource = "gems";
        public int eloK = 32;
        public int winGold;
        public int drawGold;
        public int levelUpGold;
    }
}
