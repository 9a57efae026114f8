/*
 * Integration test that registers a new user through a server call. On success it rebuilds the
 * sales warehouse from the localplayer model and purchases TEST_SALE_1. Pass or fail is reported
 * from the callbacks: success of both calls passes, and a failure of either fails.
 */
using System;
using zaltanix.coreserver.calls.user;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Server.Calls.InApp.Sales;
using Zaltanix.Game;
using Zaltanix.Tests;
using zaltanix.inapp;
using Zenject;

namespace Zaltanix.Test.TestSales
{
    [IntegrationTest.DynamicTest("TestSales")]
    [IntegrationTest.Timeout(20.0f)]
    public class TestPurchaseSale : Tests.Test
    {
        [Inject]
        private CallUserRegister.Factory _registerCallFactory;
        [Inject]
        private CallPurchaseSale.Factory _purchaseCallFactory;
        [Inject]
        private SaleFactory _saleFactory;
        [Inject(Id = "localplayer")]
        private CustomGameDynamicModel _gameDynamicModel;
        [Inject]
        private IWarehouse<ISale> _salesWarehouse;
        [Inject]
        private ISalesSystem _salesSystem;

        private const string SaleId = "TEST_SALE_1";

        /// <summary>
        /// Test.Start calls this as soon as DoTest returns, without waiting for the callbacks
        /// DoTest sets up.
        /// </summary>
        protected override void CleanData() {
            _gameDynamicModel.Clear();
        }

        protected override void DoTest() {
            // The warehouse refresh and purchase run only inside the registration success
            // callback, after the reply arrives.
            Register(() => {
                RefreshWarehouses();

                _salesSystem.Purchase(SaleId, (reply) =>
                {
                    IntegrationTest.Pass();
                }, () =>
                {
                    IntegrationTest.Fail();
                });
            }, () => {
                IntegrationTest.Fail("Error from server when registering user.");
            });
        }

        /// <summary>
        /// Wraps the register call, dropping the reply and invoking onSuccess or onFailure to match
        /// the call's outcome.
        /// </summary>
        private void Register(Action onSuccess, Action onFailure) {
            CallUserRegister call = _registerCallFactory.Create();

            call.Call( (reply) =>
                {
                    onSuccess();
                },
                (reply) =>
                {
                    onFailure();
                }
            );
        }

        /// <summary>
        /// Rebuilds the warehouse from scratch. Each sale key in the model with non-null data gets
        /// a new sale from the factory, is associated with that data, and is registered under the
        /// same key.
        /// </summary>
        private void RefreshWarehouses()
        {
            _salesWarehouse.Clear();

            foreach (var sale_key in _gameDynamicModel.Sales)
            {
                var sale_dyn = _gameDynamicModel.GetSale(sale_key);
                // Keys whose sale data is null are skipped, so they are absent from the warehouse.
                if (sale_dyn == null)
                    continue;

                var sale = _saleFactory.Create();
                sale.AssociateWith(sale_dyn);
                _salesWarehouse.Register(sale_key, sale);
            }
            // Runs once after every sale is registered, not per sale.
            _salesWarehouse.ResolveAllReferences();
        }
    }
}
