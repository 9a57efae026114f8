/*
 * Warehouse of items. Nothing is linked, so each item is reported as resolved.
 */
using zaltanix.corebase;

namespace zaltanix.corebase
{
    public class ItemWarehouse : DataWarehouse<Item>
    {
        #region Overridden methods
        

        protected override bool ResolveReferences(Item model)
        {
            return true;
        }


        #endregion
    }
}
