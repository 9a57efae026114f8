using System;

namespace zaltanix.corebase
{
    /// <summary>
    /// A chest the player holds; while it unlocks, isOpening is set and it is ready at
    /// finishOpenTime (server time).
    /// </summary>
    public class ChestDynamicModel
    {
        public string id;
        public string templateId;
        public string arena;
        public bool isOpening;
        public DateTime startOpenTime;
        public DateTime finishOpenTime;
    }
}
