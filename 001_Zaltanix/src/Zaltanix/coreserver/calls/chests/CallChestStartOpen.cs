using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.coreserver.calls.chests
{
    /// <summary>
    /// Starts unlocking a chest with a free truck; the reply's player data gives the chest its
    /// unlock times.
    /// </summary>
    public class CallChestStartOpen : CallBase
    {
        [Inject]
        public CallChestStartOpen(CoreServerSettings settings) : base()
        {
            command = "/Chest/StartOpen";

            AddParameter("session", settings.session);
        }

        public string id { set { AddParameter("id", value); } }
    }
}
