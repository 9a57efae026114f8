using Zenject;

namespace Zaltanix.Frameworks.Statistics
{
    /// <summary>
    /// A statistic record of the statistics warehouse.
    /// </summary>
    public class Statistic
    {
        public class Factory : Factory<Statistic>
        {
        }
    }
}
