/*
 * Buys a sale by its id, reporting either the finished server call or a failure.
 */
using System;
using Zaltanix.Core.Game.Server.Calls.InApp.Sales;

namespace Zaltanix.Core.Game.Base.Model.Sales
{
    public interface ISalesSystem
    {
        void Purchase(string saleId, Action<CallPurchaseSale> onSuccess, Action onError);
    }
}
