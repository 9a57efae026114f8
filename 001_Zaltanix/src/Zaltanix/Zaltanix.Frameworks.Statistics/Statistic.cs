namespace Zaltanix.Frameworks.Statistics
{
    /// <summary>
    /// A statistic record of the statistics warehouse.
    /// </summary>
    public class Statistic
    {
    }
}
