/*
 * Runs server calls from CallFactory against a game server process started for each test. The
 * constructor starts the server, builds the project context pointed at its Url with
 * GameScenes.Project, and takes the container and the factory from it; Dispose resets the Engine
 * and then stops the server. Send runs frames until a call reports back. The tests check error
 * codes, the sync error event, and the lives granted after the server's clock is moved on.
 */
using System;
using System.Net.Http;
using System.Threading;
using UnityEngine;
using Xunit;
using Zaltanix.Kernel;
using zaltanix.corebase;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.progress;
using zaltanix.coreserver.calls.user;
using Zaltanix.ZombiesWar.User;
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
        // Stays null until a callback runs; it becomes true only for a success reply that is the
        // call sent, and false for any failure.
        bool? ok = null;
        int frameThread = Environment.CurrentManagedThreadId;
        // Each callback must run on the thread that runs the frames, so a reply handled on another
        // thread fails the test.
        Action<CallBase> answered = result => { Assert.Equal(frameThread, Environment.CurrentManagedThreadId); ok = result == call; };
        call.Call(reply => answered(reply), reply => { answered(reply); ok = false; });
        // The 1 ms sleep per frame gives the server's reply real time to arrive; 10000 frames
        // allow about ten seconds or more before giving up.
        Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return ok.HasValue; }, 10000));
        return ok.Value;
    }

    [Fact]
    public void CallForAnUnknownUserFailsWithTheServersErrorCode()
    {
        // A session the server does not know makes the progress call fail with UserDoesNotExist.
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
        // Port 1 on loopback is used as an address nothing answers, so the call fails with
        // NoConnection.
        _container.Resolve<CoreServerSettings>().url = "http://127.0.0.1:1";
        var register = _callFactory.Create<CallUserRegister>();
        Assert.False(Send(register));
        Assert.Equal(ErrorCodes.NoConnection, register.errorCode);
        Assert.True(syncError);
    }

    [Fact]
    public void AReturningPlayerLogsInWithTheLivesTheMineMadeMeanwhile()
    {
        var register = _callFactory.Create<CallUserRegister>();
        register.device = "returning";
        Assert.True(Send(register));
        // Posts straight to the server with the session that the register call stored, without
        // going through the call classes.
        void Post(string command, string parameters) => new HttpClient().PostAsync(_server.Url + command, new StringContent(
            "{\"session\":\"" + _container.Resolve<CoreServerSettings>().session + "\"," + parameters + "}")).Wait();
        Post("/Battle/StartCampaign", "\"chapter\":\"CHAPTER_001\",\"level\":0");

        // The life mine makes a life in a quarter of an hour, which the server's clock is moved on by.
        Post("/Clock/Advance", "\"seconds\":900");
        register = _callFactory.Create<CallUserRegister>();
        register.device = "returning";
        Assert.True(Send(register));
        // The second register logs the same device back in, after which the local player's model
        // holds 5 lives.
        Assert.Equal(5, _container.Resolve<ZombiesWarUserModel>("localplayer").resources["lives"].Value);
    }
}
