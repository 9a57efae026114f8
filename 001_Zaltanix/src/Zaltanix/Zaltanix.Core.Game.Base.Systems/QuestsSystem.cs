using System;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Frameworks.Statistics;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.quests;
using Zenject;

namespace Zaltanix.Core.Game.Base.Systems
{
    /// <summary>
    /// Measures quest goals against the player's statistics, marks quests completed, and claims
    /// and refreshes them at the server.
    /// </summary>
    public class QuestsSystem
    {
        /// <summary>
        /// A goal on a statistic: its growth since the quest started.
        /// </summary>
        public const string CHECK_STATISTIC = "CHECK_STATISTIC";

        [Inject] private IStatisticsProvider _statisticsProvider;
        [Inject] private IWarehouse<Quest> _questsWarehouse;
        [Inject] private IWarehouse<QuestGroup> _questsGroupWarehouse;
        [Inject] private CallFactory _callFactory;

        public Quest FindQuest(string id)
        {
            return _questsWarehouse.Find(id);
        }

        public QuestGroup FindQuestGroup(string id)
        {
            return _questsGroupWarehouse.Find(id);
        }

        /// <summary>
        /// How far a goal got: for a statistic, its value less the value it had when the quest
        /// started. An unknown check makes no progress.
        /// </summary>
        public int GetCurrentProgress(string checkType, string context, string parameter, int initialValue)
        {
            switch (checkType)
            {
                case CHECK_STATISTIC:
                    return _statisticsProvider.GetProgressValue(parameter) - initialValue;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Stores each goal's progress in the quest and marks it completed once every goal reaches
        /// its target. Quests resolved at the server keep the state the server sent.
        /// </summary>
        public bool CheckQuestCompletion(Quest quest)
        {
            if (quest.IsCompleted || quest.Template.resolved_at_server)
            {
                return quest.IsCompleted;
            }

            bool completed = true;
            quest.Data.goal_current_amount = new int[quest.ChecksCount];
            for (int i = 0; i < quest.ChecksCount; i++)
            {
                int progress = GetCurrentProgress(quest.GetCheckType(i), quest.GetContext(i), quest.GetParameter(i), quest.GetInitialValue(i));
                quest.Data.goal_current_amount[i] = progress;
                completed &= progress >= quest.GetTargetValue(i);
            }

            quest.Data.completed.Value = completed;
            return completed;
        }

        /// <summary>
        /// Asks the server for the quest's rewards, reporting the progress of the last check; the
        /// reply's gacha holds the prizes given.
        /// </summary>
        public void Claim(QuestGroup group, Quest quest, Action<CallQuestClaim> onSuccess, Action<CallQuestClaim> onError)
        {
            var call = _callFactory.Create<CallQuestClaim>();
            call.group = group.Id;
            call.quest = quest.Id;
            call.progress = quest.Data.goal_current_amount;
            call.Call(reply =>
            {
                quest.Data.claimed.Value = true;
                onSuccess(call);
            }, reply => onError(call));
        }

        /// <summary>
        /// Gets the player's quests again from the server, which starts the groups of a new
        /// period.
        /// </summary>
        public void Refresh(Action<CallQuestsRefresh> onFinished)
        {
            var call = _callFactory.Create<CallQuestsRefresh>();
            call.Call(reply => onFinished(call), reply => onFinished(call));
        }
    }
}
