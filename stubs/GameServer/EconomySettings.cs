// Stand-in for the game's own server: the sales it offers every player and the chests a new player starts with
// (GameServer.settings.json).
using System.Collections.Generic;

namespace GameServer
{
    public partial class Settings
    {
        /// <summary>Sale id to the in-app entry (GameStaticModel.json inapps) it sells.</summary>
        public Dictionary<string, string> sales = new Dictionary<string, string>();
        public List<string> startingChests = new List<string>();
    }
}
