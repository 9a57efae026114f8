/*
 * Prepares the /Progress/Set server call with the session; the caller adds chapter and level
 * through the write-only properties.
 */
using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.coreserver.calls.progress
{
    /// <summary>
    /// Stores the level reached in a progress chapter.
    /// </summary>
    public class CallProgressSet : CallBase
    {
        [Inject]
        public CallProgressSet(CoreServerSettings settings) : base()
        {
            command = "/Progress/Set";

            AddParameter("session", settings.session);
        }

        /// <summary>
        /// Each assignment adds a parameter to the call; nothing can be read back.
        /// </summary>
        public string chapter { set { AddParameter("chapter", value); } }
        public int currentLevel { set { AddParameter<int>("currentLevel", value); } }

        public class Factory : CallCreator<CallProgressSet>
        {
        }
    }
}
