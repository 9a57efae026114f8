namespace Zaltanix.Frameworks.Statistics
{
    /// <summary>
    /// The player's counters by id (killed zombies, battles won...), which quest goals and arenas
    /// read.
    /// </summary>
    public interface IStatisticsProvider
    {
        int GetProgressValue(string id, int defaultValue = 0);
        void AddProgress(string id, int amount);
    }
}
