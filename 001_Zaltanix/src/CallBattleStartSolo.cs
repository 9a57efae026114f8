/*
 * Builds the solo battle-start request for /Battle/StartSolo. The constructor adds the session
 * from CoreServerSettings and an arena of "-1". Callers may then set Elo or arena through
 * write-only properties that add request parameters, and Call stamps the server time last, just
 * before CallBase sends it.
 */
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
// NAMESPACES C#
using System;

// NAMESPACES SERVER
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.corebase.time;


// NAMESPACES OTHER PROJECTS
using Zenject;

// NAMESPACES PROJECT
using Zaltanix.ZombieWar.Gameplay;
using Zaltanix.ZombieWar.Utils;

public class CallBattleStartSolo : CallBase
{
    #region ServerCall Header
    #region Parameters In
    #endregion

    #region Parameters Out
    public string lastBattleToken;
    #endregion
    [Inject(Id = "localplayer")]
    public IGameDynamicModel dynamicData;

    [Inject(Id = "localplayer")]
    public UserModel player;
    #endregion
    #region Constructor
    [Inject]
    public CallBattleStartSolo(CoreServerSettings settings) : base()
    {
        command = "/Battle/StartSolo";
        
        // This goes through the arena setter, so the "arena" parameter is added at construction,
        // before any caller can set one.
        arena = "-1";
        
        AddParameter("session", settings.session);
    }
    #endregion

    public int Elo { set { AddParameter("elo", value); } }
    public string arena     { set { AddParameter("arena", value); } }
    
    #region ServerCall Methods
    public override void Call(Action<CallBase> actionOnOk = null, Action<CallBase> actionOnFail = null)
    {
        AddParameter<int>("time", _serverTimeController.GetServerTimestamp());

        base.Call(actionOnOk, actionOnFail);
    }
    #endregion

    #region ServerCall Footer
    public class Factory : CallCreator<CallBattleStartSolo>
    {
        
    }
    #endregion
}
