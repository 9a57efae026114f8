using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using Zenject;

namespace Zaltanix.Core.Game.Server.Calls.InApp.Sales
{
    /// <summary>
    /// Buys a sale offer for real money.
    /// </summary>
    public class CallPurchaseSale : CallBase
    {
        [Inject]
        public CallPurchaseSale(CoreServerSettings settings) : base()
        {
            // The session is read from the settings once, when the call is built.
            command = "/InApp/PurchaseSale";

            AddParameter("session", settings.session);
        }

        public class Factory : CallCreator<CallPurchaseSale>
        {
        }
    }
}
