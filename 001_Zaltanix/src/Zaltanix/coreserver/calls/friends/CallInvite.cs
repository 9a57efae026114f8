using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.coreserver.calls.friends
{
    /// <summary>
    /// Invites a player to be a friend.
    /// </summary>
    public class CallInvite : CallBase
    {
        [Inject]
        public CallInvite(CoreServerSettings settings) : base()
        {
            command = "/Friends/Invite";

            AddParameter("session", settings.session);
        }

        public class Factory : CallCreator<CallInvite>
        {
        }
    }
}
