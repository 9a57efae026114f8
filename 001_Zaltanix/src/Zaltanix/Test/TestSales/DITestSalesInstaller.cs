/*
 * Zenject bindings for the sale tests. It registers a single message bus, CustomGameDynamicModel
 * under "localplayer", a single sales system and sales warehouse, server call factories, and a
 * sale factory that builds CustomSale.
 */
using Zaltanix.Assets.Game.Scripts.Warehouses;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Server.Calls.InApp.Sales;
using Zaltanix.Messaging;
using zaltanix.inapp;
using Zaltanix.Game;
using Zenject;

namespace Zaltanix.Test.TestSales
{
    public class DiTestSalesInstaller : MonoInstaller
    {
        public override void InstallBindings() {
            Container.Bind<IMessageBus>().To<MessageBus>().AsSingle();

            // Registered by all its interfaces and its own type under the id, so consumers asking
            // for the concrete type with Id "localplayer" get this instance.
            Container
                .BindAllInterfacesAndSelf
                <CustomGameDynamicModel>()
                .WithId("localplayer")
                .To<CustomGameDynamicModel>()
                .AsSingle();

            Container.BindAllInterfacesAndSelf<SalesSystem>().To<SalesSystem>().AsSingle();
            Container.BindAllInterfacesAndSelf<SalesWarehouse>().To<SalesWarehouse>().AsSingle();
            // NonLazy creates the CallFactory when the container starts instead of on first
            // request.
            Container.Bind<CallFactory>().AsSingle().NonLazy();
            Container.BindFactory<CallPurchaseSale, CallPurchaseSale.Factory>();
            Container.BindFactory<CallUserRegister, CallUserRegister.Factory>();
            // Each SaleFactory.Create returns a new CustomSale behind ISale, so associated data
            // must be CustomSaleDynamicModel.
            Container.BindFactory<ISale, SaleFactory>().To<CustomSale>();
        }
    }
}
