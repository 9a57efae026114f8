namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// A group of quest templates, active between start_date and end_date.
    /// </summary>
    public class QuestGroupStaticModel
    {
        public string id;
        public int start_date;
        public int end_date;
        public bool active_on_register;
        public int active_quests;
        public string manager;
        public string[] quests;
    }
}
