/*
 * Integration test for quest progress. SetupData puts a quest and a group template in the game
 * static model, and a group instance, its quest and a KILLED_ZOMBIES statistic at 0 in the
 * localplayer dynamic model. It then builds Quest and QuestGroup objects into the warehouses and
 * initializes the controllers. DoTest records kills through the statistics provider and checks
 * that QuestsSystem reports progress of 0, 1 and 5, with completion only at the goal of 5.
 */
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Frameworks.Statistics;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Base.Model.Statistics;

using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace Zaltanix.Tests.Quests
{
    [IntegrationTest.DynamicTest("TestQuests")]
    public class TestLoadQuests : Test
    {
        [Inject] private QuestsSystem _questsSystem;
        [Inject] private QuestsMenu _questsMenu;
        [Inject] private IWarehouse<Quest> _questsWarehouse;
        [Inject] private IWarehouse<QuestGroup> _questsGroupWarehouse;
        [Inject] private QuestController _questController;
        [Inject] private QuestsGroupController _questsGroupController;
        [Inject] private IStatisticsProvider _statisticsSystem;
        [Inject] private zaltanix.corebase.IGameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")] private zaltanix.corebase.IGameDynamicModel _gameDynamicModel;



        /// <summary>
        /// The order is required: the dynamics step reads the static group template, and the
        /// warehouse step reads both models.
        /// </summary>
        protected override void SetupData()
        {
            InitializeStatics();
            InitializeDynamics();
            InitializeWarehouses();
            _questController.Initialize();
            _questsGroupController.Initialize();
        }

        void InitializeStatics()
        {
            QuestStaticModel q = new QuestStaticModel
            {
                id = "KILL_ZOMBIES_5",
                reward_resource = new string[] { "gold" },
                reward_amount = new int[]{ 100 },
                goal_check = new string[] { "CHECK_STATISTIC" },
                goal_context = new string[] { "GLOBAL" },
                goal_parameter = new string[] { "KILLED_ZOMBIES" },
                goal_value = new int[] { 5 },
                resolved_at_server = false
            };

            // Stored under its id, the key that quest dynamic models use as template_id.
            _gameStaticModel.SetQuest(q.id, q);

            QuestGroupStaticModel gs = new QuestGroupStaticModel
            {
                id = "TEST_GROUP_01",
                start_date = 0,
                end_date = int.MaxValue,
                active_on_register = true,
                active_quests = 1,
                manager = "unknown",
                quests = new string[] { "KILL_ZOMBIES_5" }
            };

            _gameStaticModel.SetQuestGroup(gs.id, gs);
        }

        void InitializeDynamics()
        {
            // template_id must equal gs.id so the lookup below finds the static group. The group's
            // quest ids pair by index with the template's quest ids.
            QuestGroupDynamicModel gd = new QuestGroupDynamicModel
            {
                id = "TEST_GROUP_01-001",
                template_id = "TEST_GROUP_01",
                start_date = 0,
                quests = new string[] { "KILL_ZOMBIES_5-001" }
            };

            _gameDynamicModel.SetQuestsGroup(gd.id, gd);

            QuestGroupStaticModel group = _gameStaticModel.GetQuestGroup(gd.template_id);

            for(int i = 0; i < gd.quests.Length; i++)
            {
                // For example, instance KILL_ZOMBIES_5-001 is tied to template KILL_ZOMBIES_5.
                // goal_start_amount holds one zero, matching the one goal.
                QuestDynamicModel d = new QuestDynamicModel
                {
                    id = gd.quests[i],
                    template_id = group.quests[i],
                    start_time = 0,
                    goal_start_amount = new int[1]
                };

                _gameDynamicModel.SetQuest(d.id, d);
            }

            // The statistic id is the same key as the quest's goal_parameter and the one
            // KillZombie updates.
            StatisticsDynamicModel statistic = new StatisticsDynamicModel { id = "KILLED_ZOMBIES", int_value = 0, string_value = string.Empty };
            _gameDynamicModel.SetStatistic(statistic.id, statistic);
        }

        void InitializeWarehouses()
        {
            // Quests are registered under their dynamic ids, such as KILL_ZOMBIES_5-001, which
            // DoTest looks up.
            foreach(string quest in _gameDynamicModel.Quests)
            {
                QuestDynamicModel dynamic = _gameDynamicModel.GetQuest(quest);
                QuestStaticModel stat = _gameStaticModel.GetQuest(dynamic.template_id);
                Quest q = new Quest(stat, dynamic);
                _questsWarehouse.Register(quest, q);
            }

            foreach (string group in _gameDynamicModel.QuestsGroups)
            {
                QuestGroupDynamicModel dynamic = _gameDynamicModel.GetQuestGroup(group);
                QuestGroupStaticModel stat = _gameStaticModel.GetQuestGroup(dynamic.template_id);
                QuestGroup g = new QuestGroup(stat, dynamic);
                _questsGroupWarehouse.Register(group, g);
            }

            // Runs after both loops, so every quest and group is registered first.
            _questsGroupWarehouse.ResolveAllReferences();
        }

        void KillZombie()
        {
            // Adds one kill to the same statistic key that the quest goal reads.
            _statisticsSystem.AddProgress("KILLED_ZOMBIES", 1);
        }

        protected override void DoTest()
        {
            // Confirms the statistic starts at 0 before any kill is recorded.
            IntegrationTest.Assert(_statisticsSystem.GetProgressValue("KILLED_ZOMBIES", 0) == 0);

            Quest q = _questsWarehouse.Find("KILL_ZOMBIES_5-001");
            int currentProgress = 0;

            IntegrationTest.Assert(q != null);

            // Progress for goal 0 uses its check type, context, parameter and initial value. With
            // no kills and an initial value of 0, it must be 0.
            currentProgress = _questsSystem.GetCurrentProgress(q.GetCheckType(0), q.GetContext(0), q.GetParameter(0), q.GetInitialValue(0));

            IntegrationTest.Assert(currentProgress == 0);

            KillZombie();
            currentProgress = _questsSystem.GetCurrentProgress(q.GetCheckType(0), q.GetContext(0), q.GetParameter(0), q.GetInitialValue(0));

            IntegrationTest.Assert(currentProgress == 1);

            // One kill is below goal_value 5, so the quest is not complete yet.
            IntegrationTest.Assert(!_questsSystem.CheckQuestCompletion(q));

            KillZombie();
            KillZombie();
            KillZombie();
            KillZombie();

            // After five kills in total, progress must be 5, equal to goal_value, so completion
            // now holds.
            currentProgress = _questsSystem.GetCurrentProgress(q.GetCheckType(0), q.GetContext(0), q.GetParameter(0), q.GetInitialValue(0));

            IntegrationTest.Assert(currentProgress == 5);

            IntegrationTest.Assert(_questsSystem.CheckQuestCompletion(q));

            IntegrationTest.Pass();
        }

        protected override void CleanData() { }
    }
}
