using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.coreserver.calls.friends
{
    /// <summary>
    /// Gets the player's friends and suggested friends again.
    /// </summary>
    public class CallRefresh : CallBase
    {
        [Inject]
        public CallRefresh(CoreServerSettings settings) : base()
        {
            command = "/Friends/Refresh";

            AddParameter("session", settings.session);
        }

        public class Factory : CallCreator<CallRefresh>
        {
        }
    }
}
