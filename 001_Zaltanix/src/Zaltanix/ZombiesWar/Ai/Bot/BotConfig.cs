/*
 * Data record for one bot profile: Arena or PvE type, streak bounds, card lists, scoring weights
 * and an arena range, with no behavior of its own; its three water and rival weights share names
 * with those Bot reads from BotData.
 */
namespace Zaltanix.ZombiesWar.Ai.Bot {
    public class BotConfig  {

        public string id;
        public EType type;
        public int min_streak;
        public int max_streak;
        public float extra_think_time;
        public string[] force_cards;
        public string[] forgotten_cards;
        public float Aggressiveness;
        public float WaterCostValue;
        public float WaterMissingValue;
        public float RivalDeckCardValue;
        public int[] arena_range;

        public int force_streak;

        public int force_min_streak;

        public string[] valid_names;

        public enum EType {
            Arena,
            PvE
        }

    }
}
