/*
 * Integration test that registers a user, then buys three sales in a chain. Each purchase starts
 * only from the previous one's success callback, and the warehouse is rebuilt before each. Only
 * the third success passes. Each failure message names the sale that failed, or reports a failed
 * registration.
 */
using System;
using zaltanix.inapp;
using zaltanix.coreserver.calls.user;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Server.Calls.InApp.Sales;
using Zaltanix.Game;
using Zaltanix.Tests;
using Zenject;

namespace Zaltanix.Test.TestSales
{
    [IntegrationTest.DynamicTest("TestSales")]
    [IntegrationTest.Timeout(20.0f)]
    public class TestSequencePurchaseSale : Tests.Test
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

        /// <summary>
        /// The first id appears again at index 2, so a second purchase of TEST_SALE_1, after
        /// TEST_SALE_2, must also succeed.
        /// </summary>
        private readonly string[] _saleIds = { "TEST_SALE_1", "TEST_SALE_2", "TEST_SALE_1"};

        protected override void DoTest() {
            Register(() => {
                RefreshWarehouses();

                // On success this rebuilds the warehouse and buys the next sale.
                _salesSystem.Purchase(_saleIds[0], (firstReply) =>
                {
                    // Rebuilt from the model before each later purchase, so that purchase sees
                    // sales as they stand after the previous reply.
                    RefreshWarehouses();
                    _salesSystem.Purchase(_saleIds[1], (secondReply) =>
                    {
                        RefreshWarehouses();
                        _salesSystem.Purchase(_saleIds[2], (thirdReply) =>
                        {
                            IntegrationTest.Pass();
                        }, () =>
                        {
                            IntegrationTest.Fail("Failed to purchase sale " + _saleIds[2]);
                        });

                    }, () =>
                    {
                        IntegrationTest.Fail("Failed to purchase sale " + _saleIds[1]);
                    });

                }, () =>
                {
                    IntegrationTest.Fail("Failed to purchase sale " + _saleIds[0]);
                });
            }, () => {
                IntegrationTest.Fail("Failed to register new user");
            });
        }

        /// <summary>
        /// Same wrapper as in the single-purchase test: the reply is dropped and only success or
        /// failure is passed on.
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
        /// Clears the warehouse and registers a new associated sale for each model sale key with
        /// non-null data. References are resolved once, at the end.
        /// </summary>
        private void RefreshWarehouses()
        {
            _salesWarehouse.Clear();

            foreach (var sale_key in _gameDynamicModel.Sales)
            {
                var sale_dyn = _gameDynamicModel.GetSale(sale_key);
                if (sale_dyn == null)
                    continue;

                var sale = _saleFactory.Create();
                sale.AssociateWith(sale_dyn);
                _salesWarehouse.Register(sale_key, sale);
            }
            _salesWarehouse.ResolveAllReferences();
        }
    }
}
