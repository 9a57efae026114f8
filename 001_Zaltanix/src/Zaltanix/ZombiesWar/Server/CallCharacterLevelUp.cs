using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using Zenject;

namespace Zaltanix.ZombiesWar.Server
{
    /// <summary>
    /// Raises a character one level; the server spends the cost.
    /// </summary>
    public class CallCharacterLevelUp : CallBase
    {
        [Inject]
        public CallCharacterLevelUp(CoreServerSettings settings) : base()
        {
            command = "/Character/LevelUp";

            AddParameter("session", settings.session);
        }

        public string character_id { set { AddParameter("character_id", value); } }

        public class Factory : CallCreator<CallCharacterLevelUp>
        {
        }
    }
}
