/*
 * Defines the battle-cancel request. Construction sets the /Battle/Cancel command and adds the
 * session from CoreServerSettings. Unlike the start and end calls, it does not override Call, so
 * no time or token is added when it is sent.
 */
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.gachas;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.corebase.time;
using Zaltanix.ZombieWar.Utils;
using Zaltanix.ZombiesWar.User;
using Zenject;

namespace Zaltanix.ZombieWar.Gameplay
{
    public class CallBattleCancel : CallBase
    {
        #region Parameters In

        #endregion

        #region Parameters Out
        #endregion
        
        [Inject(Id = "localplayer")]
        public IGameDynamicModel dynamicData;

        [Inject(Id = "localplayer")]
        public UserModel player;
        
        #region Constructor
        [Inject]
        public CallBattleCancel(CoreServerSettings settings) : base()
        {
            command = "/Battle/Cancel";

            AddParameter("session", settings.session);
        }
        #endregion

        /// <summary>
        /// Nested factory for creating instances; it declares nothing of its own.
        /// </summary>
        public class Factory : CallCreator<CallBattleCancel>
        {
        }
    }
}
