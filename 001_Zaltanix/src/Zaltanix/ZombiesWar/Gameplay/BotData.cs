/*
 * Describes a bot opponent: id, name, Elo rating, deck card list and per-card levels keyed by
 * string.
 */
using System.Collections.Generic;

namespace Zaltanix.ZombiesWar.Gameplay
{
    public struct BotData
        {
        public string Id;
        public string Name;
        public int Elo;
        public string[] Deck;
        public Dictionary<string, int> CardsLevels;
    }
}
