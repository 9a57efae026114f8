/*
 * Prepares the /User/UpdateLink server call with the session; idUser, id and socialNetwork are
 * added by assigning the write-only properties below.
 */
using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.coreserver.calls.user
{
    /// <summary>
    /// Links a social network id to the user.
    /// </summary>
    public class CallUpdateLink : CallBase
    {
        [Inject]
        public CallUpdateLink(CoreServerSettings settings) : base()
        {
            command = "/User/UpdateLink";

            AddParameter("session", settings.session);
        }

        /// <summary>
        /// Each setter only adds its value as a call parameter, under the same name.
        /// </summary>
        public string idUser { set { AddParameter("idUser", value); } }
        public string id { set { AddParameter("id", value); } }
        public string socialNetwork { set { AddParameter("socialNetwork", value); } }

        public class Factory : CallCreator<CallUpdateLink>
        {
        }
    }
}
