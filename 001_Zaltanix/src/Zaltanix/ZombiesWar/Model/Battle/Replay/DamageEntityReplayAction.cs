/*
 * Records damage dealt to a character for a battle replay, serialized with short JSON keys. The
 * target's id and template id come from the gameplay model. The source's GUID is stored as 0 when
 * no source is given, and ToString appends a readable description after the base time prefix.
 */
using System.Text;
using Zaltanix.ZombieWar.Model.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Newtonsoft.Json;

namespace Zaltanix.ZombiesWar.Model.Battle.Replay
{
    public class DamageEntityReplayAction : ReplayAction, IEntityRelated
    {
        public DamageEntityReplayAction(float time, string id, CharacterGameplayModel character, IEntity source, float amount, EDamageType damageType) : base(time, id)
        {
            ActionType = "DamageEntity";
            EntityGuid = character.Id;
            EntityType = character.TemplateId;
            // 0 stands for "no source" in the serialized action.
            SourceGuid = (source != null ? source.GUID : 0);
            DamageAmount = amount;
            DamageType = damageType;
        }

        [JsonProperty("target")]
        public int EntityGuid { get; private set; }
        [JsonProperty("target_t")]
        public string EntityType { get; private set; }
        [JsonProperty("source")]
        public int SourceGuid { get; private set; }
        [JsonProperty("d")]
        public float DamageAmount { get; private set; }
        [JsonProperty("d_t")]
        public EDamageType DamageType { get; private set; }

        /// <summary>
        /// Reads as target id, then template id in parentheses, then the source GUID, the amount
        /// and the damage type.
        /// </summary>
        public override string ToString()
        {
            StringBuilder message = new StringBuilder();
            message.Append(base.ToString());
            message.Append(EntityGuid);
            message.Append("(");
            message.Append(EntityType);
            message.Append(")");
            message.Append(" damaged by ");
            message.Append(SourceGuid);
            message.Append(" with ");
            message.Append(DamageAmount);
            message.Append(" ");
            message.Append(DamageType);
            message.Append(" damage");

            return message.ToString();
        }
    }
}
