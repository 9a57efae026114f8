using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.gachas;
using Zenject;

namespace zaltanix.coreserver.calls.chests
{
    /// <summary>
    /// Opens a chest and takes it from its slot; the reply holds the prizes given. The mode says
    /// how it is paid: FINISH (unlocked), INSTANT or FINISH_INSTANT (gems for the time left),
    /// VIDEO (a watched ad).
    /// </summary>
    public class CallChestOpen : CallBase
    {
        public const string FINISH = "finish";
        public const string INSTANT = "instant";
        public const string FINISH_INSTANT = "finishInstant";
        public const string VIDEO = "video";

        #region Parameters Out
        public GachaPrizesModel[] prizes;
        #endregion

        [Inject]
        public CallChestOpen(CoreServerSettings settings) : base()
        {
            command = "/Chest/Open";

            AddParameter("session", settings.session);
        }

        public string id { set { AddParameter("id", value); } }
        public string slot { set { AddParameter("slot", value); } }
        public string mode { set { AddParameter("mode", value); } }
    }
}
