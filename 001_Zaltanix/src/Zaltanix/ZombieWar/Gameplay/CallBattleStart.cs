/*
 * Builds the /Battle/Start request for a battle against a chosen enemy. The constructor adds an
 * arena of "-1" and the session. Callers set enemyId and may set arena through write-only setters,
 * and Call adds the server timestamp at send time before CallBase takes over.
 */
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.corebase.time;
using System;
using Zaltanix.ZombieWar.Utils;
using Zenject;

namespace Zaltanix.ZombieWar.Gameplay
{
    public class CallBattleStart : CallBase
    {
        #region Parameters In

        #endregion

        #region Parameters Out
        
        public string lastBattleToken;
        #endregion
        
        [Inject(Id = "localplayer")]
        public IGameDynamicModel dynamicData;

        [Inject(Id = "localplayer")]
        public UserModel player;
        
        #region Constructor
        [Inject]
        public CallBattleStart(CoreServerSettings settings) : base()
        {
            command = "/Battle/Start";
            
            // This is set through the property, so the request carries an arena parameter even if
            // no caller assigns one.
            arena = "-1";
            
            AddParameter("session", settings.session);
        }
        #endregion
        public string enemyId     { set { AddParameter("enemyId", value); } }
        public string arena     { set { AddParameter("arena", value); } }

        
        #region coreserver methods
        
        public override void Call(Action<CallBase> actionOnOk = null, Action<CallBase> actionOnFail = null)
        {
            AddParameter<int>("time", _serverTimeController.GetServerTimestamp());

            base.Call(actionOnOk, actionOnFail);
        }
        #endregion
        
        public class Factory : CallCreator<CallBattleStart>
        {
        }
    }
}
