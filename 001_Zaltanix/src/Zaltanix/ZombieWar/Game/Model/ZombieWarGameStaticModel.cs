/*
 * Holds static game data read from JSON and adds bot configurations, chapters and per-character
 * bot weights to the base model. Assigning the weights builds a lookup from character template to
 * bot index. GetBotAdvantage uses that lookup to read one character's advantage over another from
 * either character's weight row.
 */
using System.Collections.Generic;
using Zaltanix.ZombiesWar.Ai.Bot;
using Zaltanix.ZombiesWar.Model.Items;
using Newtonsoft.Json;

namespace Zaltanix.ZombieWar.Game.Model
{
    public class ZombieWarGameStaticModel : zaltanix.corebase.GameStaticModel<
        zaltanix.corebase.InAppStaticModel,
        ZombieWarIngameStaticModel,
        zaltanix.resources.ResourceStaticModel,
        ZombiesWar.Characters.ZombiesWarCharacterStaticModel,
        zaltanix.corebase.LevelingStaticModel,
        ItemStaticModel,
        zaltanix.buildings.BuildingStaticModel,
        zaltanix.corebase.InventoryStaticModel,
        ZombieWarConfigModel,
        zaltanix.corebase.GachaSpinStaticModel,
        zaltanix.corebase.BundleModel,
        Core.Game.Arenas.ArenaStaticModel,
        Core.Game.Base.Model.Quests.QuestStaticModel,
        Core.Game.Base.Model.Quests.QuestGroupStaticModel
    >
    {
        [JsonProperty("botList")] public Dictionary<string, BotConfig> BotList = new Dictionary<string, BotConfig>();

        [JsonProperty("chapters")] public Dictionary<string, ChapterStaticModel> Chapters = new Dictionary<string, ChapterStaticModel>();

        private Dictionary<string, BotWeightEntry> _botWeights;
        private Dictionary<string, int> _characterTemplateToBotIndex;

        [JsonProperty("botWeights")]
        private Dictionary<string, BotWeightEntry> botWeights
        {
            get => _botWeights;
            // Runs when the JSON value is assigned and rebuilds the template-to-index map from
            // each entry's number field.
            set
            {
                _botWeights = value;
                _characterTemplateToBotIndex = new Dictionary<string, int>();
                foreach (var entry in value)
                    if (!_characterTemplateToBotIndex.ContainsKey(entry.Key))
                        _characterTemplateToBotIndex[entry.Key] = entry.Value.number;
            }
        }

        /// <summary>
        /// Returns a's advantage over b. It reads the entry at b's index in a's row; if a's row is
        /// too short, it uses the negated entry at a's index in b's row; otherwise it returns 0. It
        /// also returns 0 when either template has no weight entry. Example: a's row is [0.2, 0.5]
        /// and b's index is 1, so the result is 0.5; if a's row held only one value and b's row
        /// held -0.3 at a's index, the result would be 0.3.
        /// </summary>
        public float GetBotAdvantage(string a, string b)
        {
            if (!_characterTemplateToBotIndex.ContainsKey(a))
                return 0;
            if (!_characterTemplateToBotIndex.ContainsKey(b))
                return 0;
            var idxA = _characterTemplateToBotIndex[a];
            var idxB = _characterTemplateToBotIndex[b];
            if (_botWeights[a].advantages.Length > idxB)
                return _botWeights[a].advantages[idxB];
            if (_botWeights[b].advantages.Length > idxA)
                return _botWeights[b].advantages[idxA] * -1;
            return 0;
        }
    }
}
