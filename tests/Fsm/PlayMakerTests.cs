/*
 * Builds PlayMaker state machines in code on a tutorial controller and steps the engine to check
 * where two tutorial actions send them. With a forced timeout, FilterInput clicks its one
 * clickable button and takes the handled transition. ProgressResumeStep either finishes into a
 * play state or fires its skip event, depending on its maximum progress level compared with the
 * completed tutorial steps.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Tutorial.Actions;
using zaltanix.tutorial;
using ZombiesWar.Systems.Tutorial;

[Collection("Engine")]
public class PlayMakerTests
{
    [Fact]
    public void FilterInputWithForcedTimeoutClicksTheOnlyClickableButtonAndTakesTheHandledTransition()
    {
        Engine.Reset();
        // The object's name is the string that FilterInput's clickableObject refers to below.
        var controller = Engine.CreateSceneObject<TutorialController>("Tutorial");
        var button = Engine.CreateSceneObject<Button>("PlayButton");
        // Counting clicks lets the test show that the button fired exactly once.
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

        // One step enters Filter and runs its action, which passes the clickable name to the
        // controller's input module.
        Engine.Step();
        Assert.Equal("PlayButton", controller.inputModule.clickableObject);
        // Waits up to 300 frames for the timeout to fire one of the two events and leave Filter.
        Assert.True(Engine.RunUntil(() => fsm.Fsm.ActiveState.Name != "Filter", 300));

        Assert.Equal("Handled", fsm.Fsm.ActiveState.Name);
        // A single click shows that the forced timeout pressed the button once and did not repeat.
        Assert.Equal(1, clicks);
    }

    [Theory]
    [InlineData(2, "Play")]
    [InlineData(1, "Skip")]
    public void ProgressResumeStepPlaysThePartUpToItsLevelAndSkipsItPastThat(int maxProgressLevel, string expectedState)
    {
        // Worked cases: steps 1 and 2 are completed and step 3 is not. With maxProgressLevel 2 the
        // action finishes into Play; with 1 it fires the skip event into Skip.
        Engine.Reset();
        var tutorial = new Tutorial
        {
            Id = ETutorial.FirstGameplay,
            Steps = new[]
            {
                new Tutorial.Step { Id = 1, IsCompleted = true },
                new Tutorial.Step { Id = 2, IsCompleted = true },
                new Tutorial.Step { Id = 3 }
            }
        };
        // The three other constructor dependencies are passed as null; only the settings with this
        // one tutorial are used here.
        var system = new TutorialSystem(new TutorialSystem.Settings { Tutorials = new[] { tutorial } }, null, null, null);
        var controller = Engine.CreateSceneObject<TutorialController>("Tutorial");
        controller.tutorial = ETutorial.FirstGameplay;
        // A tutorial scene's own tutorial system under the game's project context.
        GameScenes.Project(null);
        // A child of the project container serves this system to the controller, while every other
        // binding still comes from the project.
        var container = new Zenject.DiContainer(Zenject.ProjectContext.Instance.Container);
        container.Bind<TutorialSystem>().FromInstance(system);
        container.Inject(controller);
        var fsm = controller.gameObject.AddComponent<PlayMakerFSM>();
        // The action and the transition share this one event instance, so firing it matches the
        // Skip transition.
        var skip = new FsmEvent("SKIP");
        fsm.Fsm = new Fsm
        {
            States = new[]
            {
                new FsmState
                {
                    Name = "Resume",
                    Actions = new FsmStateAction[] { new ProgressResumeStep { maxProgressLevel = new FsmInt { Value = maxProgressLevel }, skipEvent = skip } },
                    Transitions = new[]
                    {
                        new FsmTransition { FsmEvent = FsmEvent.Finished, ToState = "Play" },
                        new FsmTransition { FsmEvent = skip, ToState = "Skip" }
                    }
                },
                new FsmState { Name = "Play" },
                new FsmState { Name = "Skip" }
            }
        };

        // A single step enters Resume and runs its action, which decides the state at once.
        Engine.Step();

        Assert.Equal(expectedState, fsm.Fsm.ActiveState.Name);
    }
}
