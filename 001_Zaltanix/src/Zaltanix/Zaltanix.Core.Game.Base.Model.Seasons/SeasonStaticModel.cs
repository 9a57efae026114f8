namespace Zaltanix.Core.Game.Base.Model.Seasons
{
    /// <summary>
    /// A season template; prizes_prefix starts the ids of its rewards.
    /// </summary>
    public class SeasonStaticModel
    {
        public string id;
        public string prizes_prefix;
    }
}
