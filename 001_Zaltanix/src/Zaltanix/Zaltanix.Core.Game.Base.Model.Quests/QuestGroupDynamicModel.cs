namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// A quest group the player has; its current period runs from start_date to end_date (unix
    /// time, seconds) and quests holds the ids of its quests.
    /// </summary>
    public class QuestGroupDynamicModel
    {
        public string id;
        public string template_id;
        public int start_date;
        public int end_date;
        public string[] quests = new string[0];
    }
}
