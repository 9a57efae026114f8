/*
 * Warehouse of buildings. Nothing is linked, so each building is reported as resolved.
 */
using zaltanix.corebase;
namespace  zaltanix.buildings
{
  public class BuildingWarehouse : DataWarehouse<Building>
  {
    protected override bool ResolveReferences(Building model)
    {
      return true;
    }
  }
}
