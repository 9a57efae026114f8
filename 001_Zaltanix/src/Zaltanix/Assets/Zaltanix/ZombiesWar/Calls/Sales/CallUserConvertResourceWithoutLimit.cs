using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using Zenject;

namespace Zaltanix.Assets.Zaltanix.ZombiesWar.Calls.Sales
{
    /// <summary>
    /// Buys an amount of a resource with the premium resource, with no cap on the amount.
    /// </summary>
    public class CallUserConvertResourceWithoutLimit : CallBase
    {
        [Inject]
        public CallUserConvertResourceWithoutLimit(CoreServerSettings settings) : base()
        {
            command = "/User/ConvertResourceWithoutLimit";

            AddParameter("session", settings.session);
        }

        public int amount { set { AddParameter<int>("amount", value); } }
        public string resource { set { AddParameter("resource", value); } }

        public class Factory : CallCreator<CallUserConvertResourceWithoutLimit>
        {
        }
    }
}
