using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.coreserver.calls.inapp
{
    /// <summary>
    /// Asks the server to grant a real-money in-app purchase.
    /// </summary>
    public class CallInApp : CallBase
    {
        [Inject]
        public CallInApp(CoreServerSettings settings) : base()
        {
            command = "/InApp/Purchase";

            AddParameter("session", settings.session);
        }

        public class Factory : CallCreator<CallInApp>
        {
        }
    }
}
