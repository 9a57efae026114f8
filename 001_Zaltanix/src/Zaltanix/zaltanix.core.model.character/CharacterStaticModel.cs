using Newtonsoft.Json;

namespace zaltanix.core.model.character
{
    /// <summary>
    /// A character template from the static data; the arrays hold one entry per level.
    /// </summary>
    public class CharacterStaticModel
    {
        [JsonProperty("id")]
        public string id;

        [JsonProperty("max_level")]
        public int max_level;

        [JsonProperty("hp")]
        public int[] HP;

        /// <summary>
        /// Fragments needed to reach each level, indexed by the level reached.
        /// </summary>
        [JsonProperty("evolution_quantity")]
        public int[] EvolutionQuantity;

        /// <summary>
        /// The character this one evolves into; empty when none.
        /// </summary>
        [JsonProperty("evolution_target")]
        public string evolution_target;
    }
}
