/*
 * Checks that a TutorialController's PlayMaker state machine stays idle until the controller is
 * enabled. It then waits in Wait until the message bus delivers SHOW_LEVEL_MENU, and records step
 * 2 of block02 in the TutorialSystem. The Menu scene is built in code with a SceneContext whose
 * TutorialInstaller binds a shared TutorialSystem, a single MessageBus and a Resources asset
 * provider. The machine runs Wait, which holds WaitForTutorialEvent, then Save, which holds
 * SetTutorialProgress, then Done, moving on each time through the Finished event.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Tutorial.Actions;
using zaltanix.tutorial;
using Zenject;
using ZombiesWar.Systems.Tutorial;

namespace Zaltanix.Tests.Platform
{
    [Collection("Engine")]
    public class TutorialTests
    {
        public class TutorialInstaller : MonoInstaller
        {
            /// <summary>
            /// Static so the test can build the system before the scene exists and inspect it
            /// afterwards; the installer binds this very instance into the scene container.
            /// </summary>
            public static TutorialSystem System;

            public override void InstallBindings()
            {
                Container.Bind<TutorialSystem>().FromInstance(System);
                Container.Bind<IMessageBus>().To<MessageBus>().AsSingle();
                Container.Bind<IAssetProvider>().To<ResourcesAssetProvider>().AsSingle();
            }
        }

        [Fact]
        public void AnEnabledBlockWaitsForItsMenuEventThenSavesItsProgressInTheTutorialSystem()
        {
            Engine.Reset();
            var settings = new TutorialSystem.Settings
            {
                Tutorials = new[]
                {
                    new Tutorial
                    {
                        // The tutorial has steps 1 to 3, so after progress 2 is saved, step 3 must
                        // still be open.
                        Id = ETutorial.block02, ProgressId = "TUTORIAL_2",
                        Steps = new[] { new Tutorial.Step { Id = 1 }, new Tutorial.Step { Id = 2 }, new Tutorial.Step { Id = 3 } }
                    }
                }
            };
            TutorialInstaller.System = new TutorialSystem(settings, null, null, new GameAnalyticsProvider());
            PlayMakerFSM fsm = null;
            SceneContext context = null;
            Engine.RegisterScene("Menu", () =>
            {
                context = Engine.CreateSceneObject<SceneContext>();
                context.Installers = new MonoInstaller[] { Engine.CreateSceneObject<TutorialInstaller>() };
                var block = Engine.CreateSceneObject<TutorialController>("block2");
                block.tutorial = ETutorial.block02;
                fsm = block.gameObject.AddComponent<PlayMakerFSM>();
                // Kept disabled so the machine does not start on its own; ActiveState stays null
                // until the controller's Enable turns it on.
                fsm.enabled = false;
                fsm.Fsm = new Fsm
                {
                    StartState = "Wait",
                    States = new[]
                    {
                        new FsmState
                        {
                            Name = "Wait",
                            Actions = new FsmStateAction[] { new WaitForTutorialEvent { tutorialController = block, tutorialEvent = MESSAGE_EVENTS.SHOW_LEVEL_MENU } },
                            Transitions = new[] { new FsmTransition { FsmEvent = FsmEvent.Finished, ToState = "Save" } }
                        },
                        new FsmState
                        {
                            Name = "Save",
                            Actions = new FsmStateAction[] { new SetTutorialProgress { progressLevel = new FsmInt { Value = 2 } } },
                            Transitions = new[] { new FsmTransition { FsmEvent = FsmEvent.Finished, ToState = "Done" } }
                        },
                        new FsmState { Name = "Done" }
                    }
                };
            });
            SceneManager.LoadScene("Menu");
            Engine.Step();
            Assert.Null(fsm.Fsm.ActiveState);

            fsm.GetComponent<TutorialController>().Enable();
            Engine.Step();
            // An event other than SHOW_LEVEL_MENU must leave the machine in Wait.
            context.Container.Resolve<IMessageBus>().Notify(new TutorialMessageEvent(MESSAGE_EVENTS.GACHA_OPENED));
            Engine.Step();
            Assert.Equal("Wait", fsm.Fsm.ActiveState.Name);

            context.Container.Resolve<IMessageBus>().Notify(new TutorialMessageEvent(MESSAGE_EVENTS.SHOW_LEVEL_MENU));
            // Two frames let Wait finish, Save run its action and finish, and the machine reach
            // Done.
            Engine.Run(2);

            Assert.Equal("Done", fsm.Fsm.ActiveState.Name);
            // Progress level 2 marks step 2 as completed but not step 3.
            Assert.True(TutorialInstaller.System.IsStepCompleted(ETutorial.block02, 2));
            Assert.False(TutorialInstaller.System.IsStepCompleted(ETutorial.block02, 3));
        }
    }
}
