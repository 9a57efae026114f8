/*
 * Warehouse of Inventory models with an injected item warehouse. ResolveReferences links no items
 * and reports every inventory as resolved.
 */
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Warehouses;
using Zenject;

namespace zaltanix.corebase
{
    public class InventoryWarehouse : DataWarehouse<Inventory>
    {
        [Inject]
        protected IWarehouse<Item> itemsWarehouse;


        public InventoryWarehouse ()
        {
        }


        #region Overridden methods
        

        protected override bool ResolveReferences(Inventory model)
        {
            bool value = true;

            return value;
        }


        #endregion
    }
}
