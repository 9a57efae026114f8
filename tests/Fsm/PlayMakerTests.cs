using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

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
}
