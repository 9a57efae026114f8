using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.coreserver.calls.user
{
    /// <summary>
    /// Asks whether a social network id is linked to a user; fails with
    /// SocialNetworkLinkDoesNotExist when it is not.
    /// </summary>
    public class CallCheckLink : CallBase
    {
        [Inject]
        public CallCheckLink(CoreServerSettings settings) : base()
        {
            command = "/User/CheckLink";

            AddParameter("session", settings.session);
        }

        public string id { set { AddParameter("id", value); } }

        public class Factory : CallCreator<CallCheckLink>
        {
        }
    }
}
