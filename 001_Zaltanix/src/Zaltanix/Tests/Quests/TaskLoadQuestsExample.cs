/*
 * Task that builds one quest group with one quest from hard-coded models and registers both in
 * their warehouses. It then resolves the group's references, initializes the quest and group
 * controllers and shows the quests menu. Quests are registered before references are resolved, and
 * the controllers are initialized before the menu asks them for views.
 */
using zaltanix.json;
using zaltanix.taskmanager;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Core.Game.Base.Warehouses;
using Newtonsoft.Json;
using Zenject;

namespace Zaltanix.Tests.Quests
{
    public class TaskLoadQuestsExample : Task
    {
        [Inject] private QuestController _questController;
        [Inject] private QuestsGroupController _questsGroupController;
        [Inject] protected QuestsSystem questsSystem;
        [Inject] protected QuestsMenu questsMenu;
        [Inject] protected IWarehouse<Quest> questsWarehouse;
        [Inject] protected IWarehouse<QuestGroup> questsGroupWarehouse;

        protected override void DoStart()
        {
            // The single static quest template; every Quest built below uses it, whatever its
            // template_id says.
            QuestStaticModel s = new QuestStaticModel()
            {
                id = "KILL_ZOMBIES_5",
                reward_resource = new string[] { "gold" },
                reward_amount = new int[] { 100 },
                goal_check = new string[] { "CHECK_STAT" },
                goal_context = new string[] { "GLOBAL" },
                goal_parameter = new string[] { "KILLED_ZOMBIES" },
                goal_value = new int[] { 5 },
                resolved_at_server = false
            };

            QuestGroupStaticModel g = new QuestGroupStaticModel
            {
                id = "TEST_GROUP_01",
                start_date = 0,
                end_date = int.MaxValue,
                active_on_register = true,
                active_quests = 1,
                manager = "unknown",
                quests = new string[] { "KILL_ZOMBIES_5" }
            };


            // Dynamic state for one group instance; its quests array lists the instance ids that
            // the loop turns into Quest objects.
            QuestGroupDynamicModel gd = new QuestGroupDynamicModel
            {
                id = "TEST_GROUP_01-001",
                template_id = "TEST_GROUP",
                start_date = 0,
                quests = new string[] { "KILL_ZOMBIES_5-001" }
            };

            QuestGroup group = new QuestGroup(g, gd);

            questsGroupWarehouse.Register(group.Id, group);

            // Dynamic quest i takes its id from gd.quests[i] and its template id from g.quests[i].
            // The static group must therefore list at least as many quests as the dynamic one;
            // here both hold one.
            for (int i = 0; i < gd.quests.Length; i++)
            {
                // goal_start_amount holds a single zero, one entry for the one goal in s.
                QuestDynamicModel d = new QuestDynamicModel
                {
                    id = gd.quests[i],
                    template_id = g.quests[i],
                    start_time = 0,
                    goal_start_amount = new int[1]
                };

                Quest quest = new Quest(s, d);
                questsWarehouse.Register(quest.Id, quest);
            }

            // Runs after the loop, so every quest is already registered.
            questsGroupWarehouse.ResolveAllReferences();

            _questController.Initialize();
            _questsGroupController.Initialize();

            questsMenu.Show();
        }
    }
}
