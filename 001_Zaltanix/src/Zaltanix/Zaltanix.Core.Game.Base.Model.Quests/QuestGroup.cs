using System.Collections.Generic;
using Zenject;

namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// A quest group the player has; the quest groups warehouse fills Quests from Data.quests.
    /// </summary>
    public class QuestGroup
    {
        public class Factory : Factory<QuestGroupStaticModel, QuestGroupDynamicModel, QuestGroup>
        {
        }

        public QuestGroup(QuestGroupStaticModel template, QuestGroupDynamicModel data)
        {
            Template = template;
            Data = data;
            Quests = new Dictionary<string, Quest>();
        }

        public QuestGroupStaticModel Template { get; private set; }
        public QuestGroupDynamicModel Data { get; private set; }
        public Dictionary<string, Quest> Quests { get; private set; }

        public string Id
        {
            get { return Data.id; }
        }

        /// <summary>
        /// When the group's period ends and its quests are renewed (unix time, seconds).
        /// </summary>
        public int RefreshTime
        {
            get { return Data.end_date; }
        }
    }
}
