/*
 * Warehouse of incremental sales. These sales have nothing to link, so each is reported as
 * resolved.
 */
using Zaltanix.Core.Game.Base.Model.IncrementalSales;
using zaltanix.corebase;

namespace Zaltanix.Assets.Game.Scripts.Warehouses
{
	public class IncrementalSalesWarehouse : DataWarehouse<IIncrementalSale>
    {
        protected override bool ResolveReferences(IIncrementalSale model)
        {
            return true;
        }
	}
}
