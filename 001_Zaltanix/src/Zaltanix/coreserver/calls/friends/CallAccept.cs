/*
 * Posts "/Friends/Accept" with only the session, and any further parameter has to be added with
 * AddParameter before Call.
 */
using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.coreserver.calls.friends
{
    /// <summary>
    /// Accepts a friend invitation.
    /// </summary>
    public class CallAccept : CallBase
    {
        [Inject]
        public CallAccept(CoreServerSettings settings) : base()
        {
            command = "/Friends/Accept";

            // The session is copied when the call is built, not when it is sent.
            AddParameter("session", settings.session);
        }

        /// <summary>
        /// This nested Factory gives Zenject a binding through which each CallAccept is created
        /// with its dependencies injected.
        /// </summary>
        public class Factory : CallCreator<CallAccept>
        {
        }
    }
}
