/*
 * Records a character deployment for a battle replay, storing the new entity's GUID, its type and
 * the water change the deployment caused. Unlike the damage, heal and kill actions, it takes the
 * GUID and type directly rather than from a gameplay model. It also implements IWaterRelated for
 * its water amount.
 */
using Zaltanix.ZombieWar.Model.Characters;
using Newtonsoft.Json;
using System.Text;

namespace Zaltanix.ZombiesWar.Model.Battle.Replay
{
    public class DeployCharacterReplayAction : ReplayAction, IEntityRelated, IWaterRelated
    {
        public DeployCharacterReplayAction(  float time, string id, int entityGuid, string entityType, int waterChange) : base(time, id)
        {
            ActionType = "DeployCharacter";
            EntityGuid = entityGuid;
            EntityType = entityType;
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
            message.Append(EntityGuid);
            message.Append("(");
            message.Append(EntityType);
            message.Append(")");
            message.Append(" deployed. Water change: ");
            message.Append(WaterAmount);

            return message.ToString();
        }
    }
}
