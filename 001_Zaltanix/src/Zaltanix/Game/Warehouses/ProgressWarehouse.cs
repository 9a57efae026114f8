/*
 * Warehouse of progress models. Nothing is linked, so each model is reported as resolved.
 */
using Zaltanix.Core.Game.Base.Model.Progress;
using zaltanix.corebase;

namespace Zaltanix.Game.Warehouses
{
	public class ProgressWarehouse : DataWarehouse<Progress>
    {
        protected override bool ResolveReferences(Progress model)
        {
            return true;
        }
    }
}
