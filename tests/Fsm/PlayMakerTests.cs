using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Tutorial.Actions;
using zaltanix.tutorial;

[Collection("Engine")]
public class PlayMakerTests
{
    [Fact]
    public void UnityLogWritesAnErrorAndTheStateMovesOnWhenItFinishes()
    {
        Engine.Reset();
        var errors = new List<string>();
        Application.LogCallback onLog = (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
        Application.logMessageReceived += onLog;
        try
        {
            var fsm = Engine.CreateSceneObject<PlayMakerFSM>("Flow");
            fsm.Fsm = new Fsm
            {
                StartState = "Log",
                States = new[]
                {
                    new FsmState
                    {
                        Name = "Log",
                        Actions = new FsmStateAction[] { new UnityLog { message = "no room" } },
                        Transitions = new[] { new FsmTransition { FsmEvent = FsmEvent.Finished, ToState = "Done" } }
                    },
                    new FsmState { Name = "Done" }
                }
            };

            Engine.Step();

            Assert.Equal(new[] { "no room" }, errors);
            Assert.Equal("Done", fsm.Fsm.ActiveState.Name);
        }
        finally
        {
            Application.logMessageReceived -= onLog;
        }
    }

    [Fact]
    public void FilterInputWithForcedTimeoutClicksTheOnlyClickableButtonAndTakesTheHandledTransition()
    {
        Engine.Reset();
        var controller = Engine.CreateSceneObject<TutorialController>("Tutorial");
        var button = Engine.CreateSceneObject<Button>("PlayButton");
        var clicks = 0;
        button.onClick.AddListener(() => clicks++);
        var fsm = controller.gameObject.AddComponent<PlayMakerFSM>();
        fsm.Fsm = new Fsm
        {
            States = new[]
            {
                new FsmState
                {
                    Name = "Filter",
                    Actions = new FsmStateAction[] { new FilterInput { clickableObject = "PlayButton", clickableWithoutCallbackObjects = new FsmString[0], forceTimeout = true } },
                    Transitions = new[]
                    {
                        new FsmTransition { FsmEvent = new FsmEvent("OnTouchHandled"), ToState = "Handled" },
                        new FsmTransition { FsmEvent = new FsmEvent("OnTouchUnhandled"), ToState = "Unhandled" }
                    }
                },
                new FsmState { Name = "Handled" },
                new FsmState { Name = "Unhandled" }
            }
        };

        Engine.Step();
        Assert.Equal("PlayButton", controller.inputModule.clickableObject);
        Assert.True(Engine.RunUntil(() => fsm.Fsm.ActiveState.Name != "Filter", 300));

        Assert.Equal("Handled", fsm.Fsm.ActiveState.Name);
        Assert.Equal(1, clicks);
    }

    [Theory]
    [InlineData(true, "Online")]
    [InlineData(false, "Offline")]
    public void CheckIsOnlineLeadsToTheStateOfWhatTheMenuReceiverReports(bool isOnline, string expectedState)
    {
        Engine.Reset();
        Engine.CreateSceneObject<MultiplayerMachine>("Multiplayer");
        var receiver = Engine.CreateSceneObject<MenuMultiplayerEvents>("MenuEvents");
        typeof(MenuMultiplayerEvents).GetField("_battleData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(receiver, new BattleData { IsOnline = isOnline });
        var fsm = Engine.CreateSceneObject<PlayMakerFSM>("Matchmaking");
        var online = new FsmEvent("ONLINE");
        var offline = new FsmEvent("OFFLINE");
        fsm.Fsm = new Fsm
        {
            States = new[]
            {
                new FsmState
                {
                    Name = "Check",
                    Actions = new FsmStateAction[] { new CheckIsOnline { eventYes = online, eventNo = offline } },
                    Transitions = new[]
                    {
                        new FsmTransition { FsmEvent = online, ToState = "Online" },
                        new FsmTransition { FsmEvent = offline, ToState = "Offline" }
                    }
                },
                new FsmState { Name = "Online" },
                new FsmState { Name = "Offline" }
            }
        };

        Engine.Step();

        Assert.Equal(expectedState, fsm.Fsm.ActiveState.Name);
    }
}
