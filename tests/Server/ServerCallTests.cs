extern alias gameserver;
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;
using Zaltanix.Kernel;
using zaltanix.corebase;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.progress;
using zaltanix.coreserver.calls.user;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zenject;

[Collection("Engine")]
public class ServerCallTests : IDisposable
{
    private readonly GameServerProcess _server = new GameServerProcess();
    private readonly DiContainer _container;
    private readonly CallFactory _callFactory;

    public ServerCallTests()
    {
        Engine.Reset();
        GameScenes.Project(_server.Url);
        _container = ProjectContext.Instance.Container;
        _callFactory = _container.Resolve<CallFactory>();
    }

    public void Dispose()
    {
        Engine.Reset();
        _server.Dispose();
    }

    /// <summary>Sends the call and runs frames until its reply comes back on the frame loop.</summary>
    private bool Send(CallBase call)
    {
        bool? ok = null;
        int frameThread = Environment.CurrentManagedThreadId;
        Action<CallBase> answered = result => { Assert.Equal(frameThread, Environment.CurrentManagedThreadId); ok = result == call; };
        call.Call(reply => answered(reply), reply => { answered(reply); ok = false; });
        Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return ok.HasValue; }, 10000));
        return ok.Value;
    }

    [Fact]
    public void CallForAnUnknownUserFailsWithTheServersErrorCode()
    {
        _container.Resolve<CoreServerSettings>().session = "no-such-session";
        var progress = _callFactory.Create<CallProgressSet>();
        progress.chapter = "FirstGameplay";
        progress.currentLevel = 3;
        Assert.False(Send(progress));
        Assert.Equal(ErrorCodes.UserDoesNotExist, progress.errorCode);
    }

    [Fact]
    public void CallTheServerNeverAnswersFailsAndReportsASyncError()
    {
        bool syncError = false;
        _container.Resolve<IMessageBusGlobalSubscriber>().Subscribe<SyncErrorEvent>(e => syncError = true);
        _container.Resolve<CoreServerSettings>().url = "http://127.0.0.1:1";
        var register = _callFactory.Create<CallUserRegister>();
        Assert.False(Send(register));
        Assert.Equal(ErrorCodes.NoConnection, register.errorCode);
        Assert.True(syncError);
    }

    [Fact]
    public void AReturningPlayerLogsInWithTheLivesTheMineMadeMeanwhile()
    {
        // Here the life mine makes a life a second.
        string File(string name) => System.IO.File.ReadAllText(Path.Combine(AppContext.BaseDirectory, name));
        var data = JObject.Parse(File("GameStaticModel.json"));
        data["buildings"]["LIFE_MINE"]["resource_production"][0] = 3600;
        var server = new gameserver::GameServer.GameState(JsonConvert.DeserializeObject<gameserver::GameServer.Settings>(File("GameServer.settings.json")), data);
        JObject Register() => server.Handle("/User/Register", new JObject { ["device"] = "returning" });

        var session = (string)Register()["data"]["session"];
        server.Handle("/Battle/StartCampaign", new JObject { ["session"] = session, ["chapter"] = "CHAPTER_001", ["level"] = 0 });
        Thread.Sleep(1100);
        Assert.Equal(5, (int)Register()["user"]["resources"]["lives"]);
    }
}
