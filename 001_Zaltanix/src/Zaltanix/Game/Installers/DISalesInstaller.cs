/*
 * Registers the sales feature with Zenject. A single SalesSystem, a sales warehouse and an
 * incremental-sales warehouse are each reachable by their own type and every interface they
 * implement. Factories produce Sale and IncrementalSale behind their interfaces, and another
 * builds the resource-conversion call. The singletons here are created on first request.
 */
using zaltanix.corebase;
using zaltanix.inapp;
using Zaltanix.Assets.Game.Scripts.Warehouses;
using Zaltanix.Assets.Zaltanix.ZombiesWar.Calls.Sales;
using Zaltanix.Core.Game.Base.Model.IncrementalSales;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zenject;

namespace Zaltanix.Game.Installers
{
	public class DISalesInstaller : MonoInstaller
	{
		public override void InstallBindings()
		{
			Container.BindAllInterfacesAndSelf<SalesSystem>().To<SalesSystem>().AsSingle();
			Container.BindAllInterfacesAndSelf<SalesWarehouse>().To<SalesWarehouse>().AsSingle();
			Container.BindFactory<ISale, SaleFactory>().To<Sale>();
			Container.BindAllInterfacesAndSelf<IncrementalSalesWarehouse>().To<IncrementalSalesWarehouse>().AsSingle();
			Container.BindFactory<IIncrementalSale, IncrementalSaleFactory>().To<IncrementalSale>();
			// Buying what the player lacks with the premium resource.
			Container.BindFactory<CallUserConvertResourceWithoutLimit, CallUserConvertResourceWithoutLimit.Factory>();
		}
	}
}
