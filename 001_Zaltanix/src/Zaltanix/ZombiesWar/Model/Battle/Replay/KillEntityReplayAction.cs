/*
 * Records a character's death for a battle replay, storing only the character's id and template id
 * under the same target keys the other entity actions use. ToString adds a log line ending in "has
 * died.".
 */
using Zaltanix.ZombieWar.Model.Characters;
using Newtonsoft.Json;
using System.Text;
using Zaltanix.ZombiesWar.Gameplay;

namespace Zaltanix.ZombiesWar.Model.Battle.Replay
{
    public class KillEntityReplayAction : ReplayAction, IEntityRelated
    {
        public KillEntityReplayAction(float time, string id, CharacterGameplayModel character) : base(time, id)
        {
            ActionType = "KillEntity";
            EntityGuid = character.Id;
            EntityType = character.TemplateId;
        }

        [JsonProperty("target")]
        public int EntityGuid { get; private set; }
        [JsonProperty("target_t")]
        public string EntityType { get; private set; }

        public override string ToString()
        {
            StringBuilder message = new StringBuilder();
            message.Append(base.ToString());
            message.Append(EntityGuid);
            message.Append("(");
            message.Append(EntityType);
            message.Append(")");
            message.Append(" has died.");

            return message.ToString();
        }
    }
}
