/*
 * Records healing applied to a character for a battle replay. The JSON keys are target, target
 * type, source and heal amount, and a missing source is stored as GUID 0.
 */
using System.Text;
using Zaltanix.ZombieWar.Model.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Newtonsoft.Json;

namespace Zaltanix.ZombiesWar.Model.Battle.Replay
{
    public class HealEntityReplayAction : ReplayAction, IEntityRelated
    {
        public HealEntityReplayAction(float time, string id, CharacterGameplayModel character, IEntity source,  float amount) : base(time, id)
        {
            ActionType = "HealEntity";
            EntityGuid = character.Id;
            EntityType = character.TemplateId;
            SourceGuid = (source != null ? source.GUID : 0);
            Amount = amount;
        }

        [JsonProperty("target")]
        public int EntityGuid { get; private set; }
        [JsonProperty("target_t")]
        public string EntityType { get; private set; }
        [JsonProperty("source")]
        public int SourceGuid { get; private set; }
        [JsonProperty("ha")]
        public float Amount { get; private set; }

        /// <summary>
        /// This log text puts the template id before the numeric id, the reverse of the damage and
        /// kill actions.
        /// </summary>
        public override string ToString()
        {
            StringBuilder message = new StringBuilder();
            message.Append(base.ToString());
            message.Append(EntityType);
            message.Append("(");
            message.Append(EntityGuid);
            message.Append(")");
            message.Append(" healed ");
            message.Append(Amount);
            message.Append(" damage by ");
            message.Append(SourceGuid);

            return message.ToString();
        }
    }
}
