namespace zaltanix.ranking
{
    /// <summary>
    /// The players' ranking, as DIRankingInstaller binds it.
    /// </summary>
    public interface IRankingController
    {
    }
}
