namespace zaltanix.corebase
{
    /// <summary>
    /// A chest template: which gacha it opens, how long it takes to unlock (seconds), how many
    /// seconds of unlocking one gem buys, and the event it starts (none for a plain chest). The
    /// reward tables hold one entry per arena variant; the arenas past a table's end use its last
    /// entry. chest_item_amounts holds, by rarity, the most cards per arena joined by '_'.
    /// </summary>
    public class ChestStaticModel
    {
        public string id;
        public string gacha;
        public int time_to_open;
        public int seconds_per_gem;
        public string event_name;
        public string[] chest_item_amounts = new string[0];
        public string[] gold_amounts = new string[0];
        public string[] gems_amounts = new string[0];
        public string[] total_cards = new string[0];

        public int GetChestMaxCardsByRarity(int arena, int rarity)
        {
            if (rarity >= chest_item_amounts.Length)
            {
                return 0;
            }

            return int.Parse(ForArena(chest_item_amounts[rarity].Split('_'), arena, "0"));
        }

        public string GetGoldAmount(int arena)
        {
            return ForArena(gold_amounts, arena, "none");
        }

        public string GetGemsAmount(int arena)
        {
            return ForArena(gems_amounts, arena, "none");
        }

        public string GetTotalRangeOfCards(int arena)
        {
            return ForArena(total_cards, arena, "0-0");
        }

        private static string ForArena(string[] table, int arena, string none)
        {
            if (table.Length == 0)
            {
                return none;
            }

            return table[arena < table.Length ? arena : table.Length - 1];
        }
    }
}
