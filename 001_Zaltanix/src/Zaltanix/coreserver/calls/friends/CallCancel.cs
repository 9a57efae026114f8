/*
 * Posts "/Friends/Cancel" with only the session, and any other parameter has to be added with
 * AddParameter before Call.
 */
using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.coreserver.calls.friends
{
    /// <summary>
    /// Cancels a friend invitation sent.
    /// </summary>
    public class CallCancel : CallBase
    {
        [Inject]
        public CallCancel(CoreServerSettings settings) : base()
        {
            command = "/Friends/Cancel";

            // The session is read from the injected settings when the call is built.
            AddParameter("session", settings.session);
        }

        /// <summary>
        /// This nested Factory lets Zenject create each CallCancel with its dependencies injected.
        /// </summary>
        public class Factory : CallCreator<CallCancel>
        {
        }
    }
}
