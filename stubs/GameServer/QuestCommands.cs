// Stand-in for the game's own server: the quest groups active from registration (GameStaticModel.json questGroups)
// and their quests, which the player's dynamic data carries as questsGroups and quests, and their claim.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using zaltanix.coreserver.calls;

namespace GameServer
{
    public partial class GameState
    {
        private readonly Dictionary<string, JObject> _questGroups = new Dictionary<string, JObject>();
        private readonly Dictionary<string, JObject> _quests = new Dictionary<string, JObject>();

        private void AddQuestCommands()
        {
            _commands["/Quests/Claim"] = ClaimQuest;
            _commands["/Quests/Refresh"] = (u, p, d) => ErrorCodes.None;
        }

        /// <summary>
        /// A group's instance takes the group's id and each quest the id "template-001".
        /// </summary>
        private void AddQuestsDynamic(User user, JObject dynamic)
        {
            if (!_questGroups.ContainsKey(user.id_user))
            {
                var groups = new JObject();
                var quests = new JObject();
                foreach (var group in (_static["questGroups"] as JObject ?? new JObject()).Properties())
                {
                    if (!(bool)group.Value["active_on_register"]) continue;
                    var ids = new JArray();
                    foreach (var template in group.Value["quests"])
                    {
                        var id = (string)template + "-001";
                        ids.Add(id);
                        quests[id] = new JObject { ["id"] = id, ["template_id"] = template, ["start_time"] = 0, ["goal_start_amount"] = new JArray(0), ["completed"] = false, ["claimed"] = false };
                    }
                    groups[group.Name] = new JObject { ["id"] = group.Name, ["template_id"] = group.Name, ["start_date"] = 0, ["quests"] = ids };
                }
                _questGroups[user.id_user] = groups;
                _quests[user.id_user] = quests;
            }
            dynamic["questsGroups"] = _questGroups[user.id_user];
            dynamic["quests"] = _quests[user.id_user];
        }

        /// <summary>
        /// A quest of the group is claimed once; its template's rewards are given as a gacha.
        /// </summary>
        private int ClaimQuest(User user, JObject p, JObject data)
        {
            var dynamic = new JObject();
            AddQuestsDynamic(user, dynamic);
            var group = _questGroups[user.id_user][(string)p["group"] ?? ""];
            var quest = _quests[user.id_user][(string)p["quest"] ?? ""] as JObject;
            if (group == null || quest == null || !group["quests"].Any(id => (string)id == (string)quest["id"]))
                return ErrorCodes.BadParameters;
            if ((bool)quest["claimed"])
                return ErrorCodes.QuestClaimed;
            var template = _static["quests"][(string)quest["template_id"]];
            var gacha = new JArray();
            for (int i = 0; i < ((JArray)template["reward_resource"]).Count; i++)
            {
                var resource = (string)template["reward_resource"][i];
                int amount = (int)template["reward_amount"][i];
                Grant(user, resource, amount);
                gacha.Add(ResourcePrize(resource, amount));
            }
            quest["completed"] = true;
            quest["claimed"] = true;
            data["questGachaReward"] = new JObject { ["gacha"] = gacha };
            return ErrorCodes.None;
        }
    }
}
