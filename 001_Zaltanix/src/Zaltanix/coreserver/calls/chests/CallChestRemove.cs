/*
 * Sends "/Chest/Remove" with the session, the chest id and the slot. The call has no output
 * fields, so its result shows only in errorCode and the synced player models.
 */
using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.coreserver.calls.chests
{
    /// <summary>
    /// Abandons a chest, freeing its slot.
    /// </summary>
    public class CallChestRemove : CallBase
    {
        [Inject]
        public CallChestRemove(CoreServerSettings settings) : base()
        {
            command = "/Chest/Remove";

            // The session is read once at construction, so a later change to the settings does not
            // reach this call.
            AddParameter("session", settings.session);
        }

        /// <summary>
        /// These properties can only be set, and each assignment adds or replaces a parameter. They
        /// have to be set before Call.
        /// </summary>
        public string id { set { AddParameter("id", value); } }
        public string slot { set { AddParameter("slot", value); } }
    }
}
