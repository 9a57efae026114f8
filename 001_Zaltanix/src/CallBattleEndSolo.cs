/*
 * Sends the solo battle-end request to /Battle/EndSolo. It reuses CallBattleEnd's setup and
 * injected fields, and at send time adds the token held on the player model and the current server
 * timestamp before passing control to CallBattleEnd.Call.
 */
using System;
using zaltanix.coreserver.calls;

// NAMESPACES PROJECT
using Zaltanix.ZombieWar.Gameplay;
using Zaltanix.ZombieWar.Utils;
using Zaltanix.ZombiesWar.User;
using zaltanix.coreserver;
using Zenject;

public class CallBattleEndSolo : CallBattleEnd
{
    #region Constructor

    [Inject]
    public CallBattleEndSolo(CoreServerSettings settings) : base(settings)
    {
        command = "/Battle/EndSolo";
    }
    
    #endregion

    #region ServerCall Methods
    public override void Call(Action<CallBase> actionOnOk = null, Action<CallBase> actionOnFail = null)
    {
        // The explicit cast needs player to be a ZombiesWarUserModel; any other UserModel throws
        // here, before anything is sent.
        AddParameter("battleToken", ((ZombiesWarUserModel)player).lastBattleToken);
        AddParameter<int>("time", _serverTimeController.GetServerTimestamp());

        base.Call(actionOnOk, actionOnFail);
    }
    #endregion
    
    public class Factory : CallCreator<CallBattleEndSolo>
    {       
    }
}
