namespace zaltanix.ranking
{
    /// <summary>
    /// A ranking of entries of type T; the game closes it over its own entry type.
    /// </summary>
    public class RankingController<T> : IRankingController where T : RankingModel
    {
    }
}
