/*
 * Warehouse of chest models that adds no behaviour of its own.
 */
using zaltanix.corebase;



namespace zaltanix.corebase
{
    public class ChestWarehouse : DataWarehouse<ChestModel>
    {
        
    }
}
