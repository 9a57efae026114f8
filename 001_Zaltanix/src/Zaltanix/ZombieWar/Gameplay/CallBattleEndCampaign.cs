/*
 * Sends the campaign battle-end request to /Battle/EndCampaign. It builds on CallBattleEnd, whose
 * constructor runs first. Callers set Victory, and Call adds the token held on the player model
 * and the server time before CallBattleEnd.Call adds its own parameters and sends.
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
using Zenject;

namespace Zaltanix.ZombieWar.Gameplay
{
    public class CallBattleEndCampaign : CallBattleEnd
    {
        #region Parameters In

        #endregion

        #region Parameters Out
        #endregion
        
        /// <summary>
        /// These fields are declared again here, so code in this class reads its own injected
        /// copies rather than the base class's fields of the same name.
        /// </summary>
        [Inject(Id = "localplayer")]
        public IGameDynamicModel dynamicData;

        [Inject(Id = "localplayer")]
        public UserModel player;
        
        #region Constructor

        [Inject]
        public CallBattleEndCampaign(CoreServerSettings settings) : base(settings)
        {
            command = "/Battle/EndCampaign";
            
            AddParameter("session", settings.session);
        }
        public string Victory { set { AddParameter("victory", value); } }
        
        #endregion

        #region coreserver methods

        public override void Call(Action<CallBase> actionOnOk = null, Action<CallBase> actionOnFail = null)
        {
            // The explicit cast needs player to be a ZombiesWarUserModel, or this throws before
            // anything is sent.
            AddParameter("battleToken", ((ZombiesWarUserModel)player).lastBattleToken);
            AddParameter<int>("time", _serverTimeController.GetServerTimestamp());

            base.Call(actionOnOk, actionOnFail);
        }
        public class Factory : CallCreator<CallBattleEndCampaign>
        {
        }
        
        #endregion
    }
}
