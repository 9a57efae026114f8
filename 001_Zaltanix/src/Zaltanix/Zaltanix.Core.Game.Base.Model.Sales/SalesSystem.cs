using System;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Server.Calls.InApp.Sales;
using zaltanix.coreserver.calls;
using Zenject;

namespace Zaltanix.Core.Game.Base.Model.Sales
{
    /// <summary>
    /// Sells the player's sales: a sale is first paid in the store as its in-app entry; only a
    /// paid one is sent to the server with its receipt, which grants it.
    /// </summary>
    public class SalesSystem : ISalesSystem
    {
        [Inject] private IWarehouse<ISale> _salesWarehouse;
        [Inject] private CallFactory _callFactory;

        public void Purchase(string saleId, Action<CallPurchaseSale> onSuccess, Action onError)
        {
            ISale sale = _salesWarehouse.Find(saleId);
            if (sale == null || sale.InApp == null)
            {
                onError();
                return;
            }

            BillingStore.Purchase(sale.InApp.sku, (paid, receipt) =>
            {
                if (!paid)
                {
                    onError();
                    return;
                }

                CallPurchaseSale call = _callFactory.Create<CallPurchaseSale>();
                call.AddParameter("id", saleId);
                call.AddParameter("receipt", receipt);
                call.Call(reply => onSuccess(call), reply => onError());
            });
        }
    }
}
