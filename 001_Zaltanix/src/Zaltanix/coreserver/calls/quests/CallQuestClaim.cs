using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.coreserver.calls.quests
{
    /// <summary>
    /// Claims a completed quest of a group, with the progress the game measured on each goal; the
    /// server gives its rewards as a gacha.
    /// </summary>
    public class CallQuestClaim : CallBase
    {
        #region Parameters Out
        public QuestGachaRewardModel questGachaReward;
        #endregion

        [Inject]
        public CallQuestClaim(CoreServerSettings settings) : base()
        {
            command = "/Quests/Claim";

            AddParameter("session", settings.session);
        }

        public string group { set { AddParameter("group", value); } }
        public string quest { set { AddParameter("quest", value); } }
        public int[] progress { set { AddParameter("progress", value); } }
    }
}
