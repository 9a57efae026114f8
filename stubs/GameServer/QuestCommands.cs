// Stand-in for the game's own server: the quest groups active from registration (GameStaticModel.json questGroups)
// and their quests, which the player's dynamic data carries as questsGroups and quests. A quest the game resolves
// itself (not resolved_at_server) is completed when a claim reports progress reaching each goal.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class GameState
    {
        private readonly Dictionary<string, JObject> _questGroups = new Dictionary<string, JObject>();

        private void AddQuestCommands()
        {
            _commands["/Quests/Claim"] = ClaimReportedQuest;
        }

        /// <summary>
        /// A group's instance takes the group's id and each quest the id "template-001".
        /// </summary>
        private void AddQuestsDynamic(User user, JObject dynamic)
        {
            if (!_questGroups.ContainsKey(user.id_user))
            {
                var groups = new JObject();
                foreach (var group in (_static["questGroups"] as JObject ?? new JObject()).Properties())
                {
                    if (!(bool)group.Value["active_on_register"]) continue;
                    var ids = new JArray();
                    foreach (var template in group.Value["quests"])
                    {
                        var quest = new Quest
                        {
                            id = (string)template + "-001",
                            template_id = (string)template,
                            reward_resource = _static["quests"][(string)template]["reward_resource"].ToObject<string[]>(),
                            reward_amount = _static["quests"][(string)template]["reward_amount"].ToObject<int[]>()
                        };
                        user.quests[quest.id] = quest;
                        ids.Add(quest.id);
                    }
                    groups[group.Name] = new JObject { ["id"] = group.Name, ["template_id"] = group.Name, ["start_date"] = 0, ["quests"] = ids };
                }
                _questGroups[user.id_user] = groups;
            }
            dynamic["questsGroups"] = _questGroups[user.id_user];
            dynamic["quests"] = JObject.FromObject(user.quests);
        }

        private int ClaimReportedQuest(User user, JObject p, JObject data)
        {
            Quest quest;
            if (user.quests.TryGetValue((string)p["quest"] ?? "", out quest) && !quest.completed && quest.template_id != null)
            {
                var template = _static["quests"][quest.template_id];
                var progress = (p["progress"] as JArray ?? new JArray()).Select(v => (int)v).ToArray();
                var goals = template["goal_value"].ToObject<int[]>();
                quest.completed = !(bool)template["resolved_at_server"] && progress.Length == goals.Length
                    && goals.Select((goal, i) => progress[i] >= goal).All(reached => reached);
            }
            return ClaimQuest(user, p, data);
        }
    }
}
