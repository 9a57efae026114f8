/*
 * Builds the /Battle/End request and is the base of the solo and campaign end calls. The
 * constructor adds the session, and callers set enemyId and victory through write-only setters.
 * Call then adds the token from the injected BattleData and the server time, and hands off to
 * CallBase. The solo and campaign subclasses add their own token and time first, then run this
 * Call.
 */
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.gachas;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.corebase.time;
using System;
using Zaltanix.ZombieWar.Utils;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Gameplay;
using Zenject;

namespace Zaltanix.ZombieWar.Gameplay
{
    public class CallBattleEnd : CallBase
    {
        #region Parameters In
        #endregion

        #region Parameters Out
        #endregion
        
        #region Constructor
        
        [Inject(Id = "localplayer")]
        public IGameDynamicModel dynamicData;

        [Inject(Id = "localplayer")]
        public UserModel player;
        
        [Inject]
        public BattleData battleData;
        
        [Inject]
        public CallBattleEnd(CoreServerSettings settings) : base()
        {
            command = "/Battle/End";
            
            AddParameter("session", settings.session);
        }
        
        #endregion
        
        /// <summary>
        /// These are write-only, and each assignment adds a request parameter, so set them before
        /// Call sends.
        /// </summary>
        public string enemyId     { set { AddParameter("enemyId", value); } }
        public string victory     { set { AddParameter("victory", value); } }
        
        #region coreserver methods
        
        public int eloDelta;
        
        public GachaPrizesModel[] battleEndGacha;
        
        public override void Call(Action<CallBase> actionOnOk = null, Action<CallBase> actionOnFail = null)
        {
            // Token and time are added at send time, not in the constructor, so the latest battle
            // token and the current server time go out. The token is the one the start call
            // stored in BattleData.
            AddParameter("battleToken", battleData.LastBattleToken);
            AddParameter<int>("time", _serverTimeController.GetServerTimestamp());

            base.Call(actionOnOk, actionOnFail);
        }
        /// <summary>
        /// Nested factory type. Each derived call declares its own, so each has a creator for its
        /// own type.
        /// </summary>
        public class Factory : CallCreator<CallBattleEnd>
        {
        }
        
        #endregion
    }
}
