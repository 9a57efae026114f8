/*
 * Builds the campaign battle-start request for /Battle/StartCampaign. The constructor adds the
 * session, and callers name the chapter as a string and the level as an int through write-only
 * setters. Call adds the server timestamp just before CallBase sends.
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
    public class CallBattleStartCampaign : CallBase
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
        public CallBattleStartCampaign(CoreServerSettings settings) : base()
        {
            command = "/Battle/StartCampaign";
            
            AddParameter("session", settings.session);
        }
        
        #endregion

        /// <summary>
        /// Each assignment adds its value as a parameter, so both must be set before Call. Unlike
        /// the other start calls, no arena is added.
        /// </summary>
        public string Chapter { set { AddParameter("chapter", value); } }
        public int Level { set { AddParameter<int>("level", value); } }
        
        #region coreserver methods
        
        public override void Call(Action<CallBase> actionOnOk = null, Action<CallBase> actionOnFail = null)
        {
            AddParameter<int>("time", _serverTimeController.GetServerTimestamp());

            base.Call(actionOnOk, actionOnFail);
        }

        public class Factory : CallCreator<CallBattleStartCampaign>
        {
        }
        
        #endregion
    }
}
