/*
 * Fills nativeInApps from the store's product list at Initialize, then pays each purchase in the
 * store before asking the server to grant it. Both outcomes of the server call, and an unpaid
 * store result, hand the same CallInApp to onFinished, so callers read its state to tell them
 * apart.
 */
using System;
using System.Collections.Generic;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.inapp;
using Zenject;

namespace zaltanix.inapp
{
    /// <summary>
    /// Loads the store's prices at start. A purchase is first paid in the store; only a paid one is
    /// sent to the server with its receipt. An unpaid one finishes with PurchaseNotPaid.
    /// </summary>
    public class InAppSystem : IInAppSystem, INativeInAppSystem, IInitializable
    {
        [Inject]
        private CallFactory _callFactory;

        public bool areNativeInAppsLoaded { get; private set; }

        public Dictionary<string, NativeInApp> nativeInApps { get; private set; }

        public void Initialize()
        {
            BillingStore.LoadProducts(products =>
            {
                // A fresh dictionary for each load; a sku listed twice keeps its last product.
                nativeInApps = new Dictionary<string, NativeInApp>();
                foreach (var product in products)
                {
                    nativeInApps[product.sku] = new NativeInApp
                    {
                        currencySymbol = product.currencySymbol,
                        price = product.price,
                        priceValue = product.priceValue
                    };
                }
                // Until this runs, nativeInApps is null.
                areNativeInAppsLoaded = true;
            });
        }

        public void Purchase(InAppStaticModel inApp, string context, Action<CallInApp> onFinished)
        {
            // Created before payment so an unpaid result can still be reported through it.
            var call = _callFactory.Create<CallInApp>();
            BillingStore.Purchase(inApp.sku, (paid, receipt) =>
            {
                if (!paid)
                {
                    call.errorCode = ErrorCodes.PurchaseNotPaid;
                    onFinished(call);
                    return;
                }

                // The store's receipt goes with the offer id and context for the server to grant
                // the purchase.
                call.AddParameter("id", inApp.id);
                call.AddParameter("context", context);
                call.AddParameter("receipt", receipt);
                call.Call(reply => onFinished(call), reply => onFinished(call));
            });
        }
    }
}
