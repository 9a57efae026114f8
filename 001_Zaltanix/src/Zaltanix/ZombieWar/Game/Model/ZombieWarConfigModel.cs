/*
 * Holds game settings read from JSON. Newtonsoft.Json can assign these readonly fields because
 * each one carries [JsonProperty], so ordinary code cannot change them after deserialization.
 */
using zaltanix.corebase;
using Newtonsoft.Json;

namespace Zaltanix.ZombieWar.Game.Model
{
    public class ZombieWarConfigModel : ConfigurationStaticModel
    {
        [JsonProperty]
        public readonly int squad_presets;
        [JsonProperty]
        public readonly int squad_size;
        [JsonProperty]
        public readonly int net_start_elo_range;
        [JsonProperty]
        public readonly int net_elo_grow;
        [JsonProperty]
        public readonly int net_elo_iterations;
        [JsonProperty]
        public readonly int net_streak_value;
        [JsonProperty]
        public readonly int streak_force_bot;
    }
}
