using Zenject;

namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// A quest the player has, joining its template with its saved data.
    /// </summary>
    public class Quest
    {
        public class Factory : Factory<QuestStaticModel, QuestDynamicModel, Quest>
        {
        }

        public Quest(QuestStaticModel template, QuestDynamicModel data)
        {
            Template = template;
            Data = data;
        }

        public QuestStaticModel Template { get; private set; }
        public QuestDynamicModel Data { get; private set; }

        public string Id
        {
            get { return Data.id; }
        }
    }
}
