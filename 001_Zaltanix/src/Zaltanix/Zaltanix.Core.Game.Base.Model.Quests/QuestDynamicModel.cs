namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// A quest the player has; goal_start_amount holds each goal's value when it started.
    /// </summary>
    public class QuestDynamicModel
    {
        public string id;
        public string template_id;
        public int start_time;
        public int[] goal_start_amount;
    }
}
