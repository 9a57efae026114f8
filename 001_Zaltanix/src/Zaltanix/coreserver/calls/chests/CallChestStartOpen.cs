using zaltanix.corebase;
using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.coreserver.calls.chests
{
    /// <summary>
    /// Starts unlocking a chest with a free truck; the reply holds the chest with its unlock
    /// times.
    /// </summary>
    public class CallChestStartOpen : CallBase
    {
        #region Parameters Out
        public ChestDynamicModel chest;
        #endregion

        [Inject]
        public CallChestStartOpen(CoreServerSettings settings) : base()
        {
            command = "/Chest/StartOpen";

            AddParameter("session", settings.session);
        }

        public string id { set { AddParameter("id", value); } }
    }
}
