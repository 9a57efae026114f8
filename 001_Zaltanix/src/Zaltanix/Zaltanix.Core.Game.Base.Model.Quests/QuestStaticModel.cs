namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// A quest template. The goal arrays hold one entry per goal and the reward arrays one per
    /// reward, indexed alike.
    /// </summary>
    public class QuestStaticModel
    {
        public string id;
        public string[] reward_resource;
        public int[] reward_amount;
        public string[] goal_check;
        public string[] goal_context;
        public string[] goal_parameter;
        public int[] goal_value;
        public bool resolved_at_server;
    }
}
