namespace zaltanix.ranking
{
    /// <summary>
    /// One entry of the ranking.
    /// </summary>
    public class RankingModel
    {
    }
}
