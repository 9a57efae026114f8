/*
 * Warehouse of statistics. Nothing is linked, so each statistic is reported as resolved.
 */
using Zaltanix.Frameworks.Statistics;
using zaltanix.corebase;

namespace Zaltanix.Game.Warehouses
{
	public class StatisticsWarehouse : DataWarehouse<Statistic>
    {
        protected override bool ResolveReferences(Statistic model)
        {
            return true;
        }
    }
}
