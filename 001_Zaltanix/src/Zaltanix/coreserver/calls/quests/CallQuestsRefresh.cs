using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.coreserver.calls.quests
{
    /// <summary>
    /// Gets the player's quest groups and quests again; the reply's dynamic part replaces them.
    /// </summary>
    public class CallQuestsRefresh : CallBase
    {
        [Inject]
        public CallQuestsRefresh(CoreServerSettings settings) : base()
        {
            command = "/Quests/Refresh";

            AddParameter("session", settings.session);
        }
    }
}
