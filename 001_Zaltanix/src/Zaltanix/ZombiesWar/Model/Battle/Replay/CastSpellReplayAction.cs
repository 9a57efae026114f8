/*
 * Records one spell cast in a replay: the spell's type, its entity id and the water change,
 * serialized under short JSON keys.
 */
using Newtonsoft.Json;
using System.Text;

namespace Zaltanix.ZombiesWar.Model.Battle.Replay
{
    /// <summary>
    /// Replay record of a spell card being cast, with the water change it caused.
    /// </summary>
    public class CastSpellReplayAction : ReplayAction, IEntityRelated, IWaterRelated
    {
        public CastSpellReplayAction(float time, string id, string spellType, int entityGuid, int waterChange) : base(time, id)
        {
            // Tags this record as a spell cast among the replay's actions.
            ActionType = "CastSpell";
            EntityGuid = entityGuid;
            EntityType = spellType;
            WaterAmount = waterChange;
        }

        [JsonProperty("target")]
        public int EntityGuid { get; private set; }
        [JsonProperty("target_t")]
        public string EntityType { get; private set; }
        [JsonProperty("wa")]
        public int WaterAmount { get; private set; }

        public override string ToString()
        {
            StringBuilder message = new StringBuilder();
            message.Append(base.ToString());
            // Follows the base text; for example, entity 12 of type Fire adds "12(Fire) casted.
            // Water change: " and then the amount.
            message.Append(EntityGuid);
            message.Append("(");
            message.Append(EntityType);
            message.Append(")");
            message.Append(" casted. Water change: ");
            message.Append(WaterAmount);

            return message.ToString();
        }
    }
}
