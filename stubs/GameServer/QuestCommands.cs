// Stand-in for the game's own server: the player's statistics, counted from the battles' ends (BATTLES_PLAYED, an
// arena's statistic on its wins) and carried in the dynamic data as statistics; the arena win streak; the quest groups
// active from registration (GameStaticModel.json questGroups), renewed each period, and their quests, carried as
// questsGroups and quests, each completed once its goals are met.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using zaltanix.coreserver.calls;

namespace GameServer
{
    public partial class GameState
    {
        private const string CheckStatistic = "CHECK_STATISTIC";

        private readonly Dictionary<string, JObject> _questGroups = new Dictionary<string, JObject>();

        /// <summary>
        /// The groups active from registration start their first period with the player's first reply.
        /// </summary>
        private void AddQuestsDynamic(User user, JObject dynamic)
        {
            if (!_questGroups.ContainsKey(user.id_user))
            {
                var groups = new JObject();
                foreach (var group in (_static["questGroups"] as JObject ?? new JObject()).Properties())
                {
                    if ((bool)group.Value["active_on_register"]) groups[group.Name] = StartPeriod(user, group.Value);
                }
                _questGroups[user.id_user] = groups;
            }
            dynamic["questsGroups"] = _questGroups[user.id_user];
            dynamic["quests"] = JObject.FromObject(user.quests);
            dynamic["statistics"] = new JObject(user.statistics.Select(s =>
                new JProperty(s.Key, new JObject { ["id"] = s.Key, ["int_value"] = s.Value, ["string_value"] = "" })));
        }

        /// <summary>
        /// A group's period starts now and ends its period (seconds) later. Its instance takes the group's id and each
        /// quest the id "template-001", the same each period, so the game renews its quest in place; a quest's goals start
        /// from the statistics the player has then.
        /// </summary>
        private JObject StartPeriod(User user, JToken group)
        {
            var ids = new JArray();
            foreach (var template in group["quests"])
            {
                var quest = new Quest
                {
                    id = (string)template + "-001",
                    template_id = (string)template,
                    reward_resource = _static["quests"][(string)template]["reward_resource"].ToObject<string[]>(),
                    reward_amount = _static["quests"][(string)template]["reward_amount"].ToObject<int[]>()
                };
                quest.goal_start_amount = Goals(user, quest).Select(goal => goal.value).ToArray();
                Measure(user, quest);
                user.quests[quest.id] = quest;
                ids.Add(quest.id);
            }
            long start = Now.ToUnixTimeSeconds();
            return new JObject { ["id"] = group["id"], ["template_id"] = group["id"], ["start_date"] = start, ["end_date"] = start + (int)group["period"], ["quests"] = ids };
        }

        /// <summary>
        /// Each of the player's groups whose period has ended starts the next.
        /// </summary>
        private int RefreshQuests(User user, JObject p, JObject data)
        {
            var groups = _questGroups[user.id_user];
            foreach (var group in groups.Properties().Where(g => (long)g.Value["end_date"] <= Now.ToUnixTimeSeconds()).ToList())
                groups[group.Name] = StartPeriod(user, _static["questGroups"][group.Name]);
            return ErrorCodes.None;
        }

        /// <summary>
        /// Every battle's end counts BATTLES_PLAYED. An arena battle's result moves the win streak (a win after losses
        /// starts it at 1, a loss after wins at -1, a draw ends it), and its win counts the arena's statistic.
        /// </summary>
        private void CountBattle(User user, Battle battle, double score)
        {
            Count(user, "BATTLES_PLAYED");
            if (battle.kind == "campaign") return;
            user.streak = score == 1 ? Math.Max(user.streak, 0) + 1 : score == 0 ? Math.Min(user.streak, 0) - 1 : 0;
            var statistic = (string)_static["arenas"]?[battle.arena ?? ""]?["statistic"];
            if (score == 1 && statistic != null) Count(user, statistic);
        }

        private void Count(User user, string statistic)
        {
            user.statistics.TryGetValue(statistic, out int value);
            user.statistics[statistic] = value + 1;
            foreach (var quest in user.quests.Values) Measure(user, quest);
        }

        /// <summary>
        /// A goal on a statistic has grown by the statistic's value less its value when the quest started; any other
        /// check makes no progress. The quest is completed once every goal reaches its target.
        /// </summary>
        private void Measure(User user, Quest quest)
        {
            var goals = Goals(user, quest).ToArray();
            quest.goal_current_amount = goals.Select((goal, i) => goal.check == CheckStatistic ? goal.value - quest.goal_start_amount[i] : 0).ToArray();
            quest.completed |= goals.Select((goal, i) => quest.goal_current_amount[i] >= goal.target).All(reached => reached);
        }

        private IEnumerable<(string check, int value, int target)> Goals(User user, Quest quest)
        {
            var template = _static["quests"][quest.template_id];
            var checks = template["goal_check"].ToObject<string[]>();
            for (int i = 0; i < checks.Length; i++)
            {
                user.statistics.TryGetValue((string)template["goal_parameter"][i], out int value);
                yield return (checks[i], value, (int)template["goal_value"][i]);
            }
        }
    }
}
