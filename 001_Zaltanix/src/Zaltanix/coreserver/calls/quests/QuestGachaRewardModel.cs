using System.Collections.Generic;
using zaltanix.coreserver.calls.gachas;

namespace zaltanix.coreserver.calls.quests
{
    /// <summary>
    /// The prizes a claimed quest gave.
    /// </summary>
    public class QuestGachaRewardModel
    {
        public List<GachaPrizesModel> gacha = new List<GachaPrizesModel>();
    }
}
