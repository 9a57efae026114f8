/*
 * Holds the per-player profile exchanged before a battle. MultiplayerMachine serializes the local
 * one to JSON and populates a fresh instance, made with the parameterless constructor, from each
 * remote payload.
 */
using System.Collections.Generic;

namespace Zaltanix.ZombiesWar.Multiplayer
{
    public class MultiplayerPlayerData
    {
        public string Id;
        public string Name;
        public int Elo;
        public string ClanName;
        public int Level;
        public IDictionary<string, string> ClanVisuals;
        /// <summary>
        /// The full constructor leaves these display flags at their true defaults.
        /// </summary>
        public bool showTurrets = true;
        public bool showElo = true;
        public bool showLevel = true;

        public MultiplayerPlayerData()
        {
        }

        public MultiplayerPlayerData(string id, string name, int elo, string clanName, int level, IDictionary<string, string> clanVisuals)
        {
            Id = id;
            Name = name;
            Elo = elo;
            Level = level;
            ClanName = clanName;
            ClanVisuals = clanVisuals;
        }
    }
}
