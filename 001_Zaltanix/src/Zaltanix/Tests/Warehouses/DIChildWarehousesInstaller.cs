/*
 * Zenject bindings for the warehouse tests. Five warehouse types are each registered as a single
 * instance, reachable by any interface they implement or by their own type.
 */
using zaltanix.corebase;
using Zenject;

namespace Zaltanix.Tests.Warehouses
{
    public class DIChildWarehousesInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            // One shared instance per warehouse, whichever of its types a consumer requests.
            Container.BindAllInterfacesAndSelf<ChildBuildingWarehouse>().To<ChildBuildingWarehouse>().AsSingle();
            Container.BindAllInterfacesAndSelf<CharacterWarehouse>().To<CharacterWarehouse>().AsSingle();
            Container.BindAllInterfacesAndSelf<InventoryWarehouse>().To<InventoryWarehouse>().AsSingle();
            Container.BindAllInterfacesAndSelf<ItemWarehouse>().To<ItemWarehouse>().AsSingle();
            Container.BindAllInterfacesAndSelf<PlayerWarehouse>().To<PlayerWarehouse>().AsSingle();
        }
    }
}
