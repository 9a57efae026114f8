using Newtonsoft.Json;

namespace Zaltanix.ZombiesWar.Ai.Bot
{
    /// <summary>
    /// containts information of a character
    /// </summary>
    class BotWeightEntry
    {
        [JsonProperty]
        public string id;
        [JsonProperty]
        public int number;

        //for each element of the array there is a chance that the card is good or bad (0 not useful, 1 highly useful) against another character during the game.
        //alot of times it will be used as damageOutput verses other character, but can mean special super status (some cards are unused)
        [JsonProperty]
        public float[] advantages;
    }
}
