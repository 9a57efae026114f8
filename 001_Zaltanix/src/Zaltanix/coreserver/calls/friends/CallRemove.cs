/*
 * Prepares the /Friends/Remove server call, carrying the session that CallUserRegister stored in
 * CoreServerSettings.
 */
using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.coreserver.calls.friends
{
    /// <summary>
    /// Removes a friend.
    /// </summary>
    public class CallRemove : CallBase
    {
        [Inject]
        public CallRemove(CoreServerSettings settings) : base()
        {
            command = "/Friends/Remove";

            // Read at construction: a call built before login keeps the older session.
            AddParameter("session", settings.session);
        }

        public class Factory : CallCreator<CallRemove>
        {
        }
    }
}
