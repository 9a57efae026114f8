namespace Zaltanix.Core.Game.Base.Model.Statistics
{
    /// <summary>
    /// A statistic the player has, as a number or a text.
    /// </summary>
    public class StatisticsDynamicModel
    {
        public string id;
        public int int_value;
        public string string_value;
    }
}
