/*
 * Loads a "Boot" scene whose SceneContext binds a MessageBus through a nested installer, and whose
 * task manager holds a token-demand task that depends on an update-injection task, beside a Kernel
 * given no scenes. The test subscribes to EventRequestToken on the scene's bus, steps one frame
 * and expects exactly one request. The handler also checks that InjectionSystem.Zenject already
 * points at the scene's container when the request arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using zaltanix.game.remotepush;
using zaltanix.injection;
using zaltanix.kernel;
using zaltanix.taskmanager;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Tasks;
using Zenject;

[Collection("Engine")]
public class BootTasksTests
{
    private class BusInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<IMessageBusGlobalSubscriber>().To<MessageBus>().AsSingle();
        }
    }

    [Fact]
    public void TheKernelRunsTheFirstScenesInjectedTasksInOrder()
    {
        Engine.Reset();
        SceneContext context = null;
        Engine.RegisterScene("Boot", () =>
        {
            context = Engine.CreateSceneObject<SceneContext>();
            context.Installers = new MonoInstaller[] { Engine.CreateSceneObject<BusInstaller>() };
            var tasks = Engine.CreateSceneObject<TaskManager>("Tasks");
            var demandToken = new GameObject("TaskDemandToken").AddComponent<TaskDemandToken>();
            demandToken.transform.SetParent(tasks.transform);
            var updateInjection = new GameObject("TaskUpdateInjection").AddComponent<TaskUpdateInjection>();
            updateInjection.transform.SetParent(tasks.transform);
            // The token task waits on the injection task, which is what should make the container
            // visible by the time the token is requested.
            demandToken.dependencies = new Task[] { updateInjection };
            Engine.CreateSceneObject<Kernel>().settings = new KernelSettings { scenes = new SceneModel[0] };
        });
        SceneManager.LoadScene("Boot");
        var requests = new List<IMessageBusEvent>();
        // The handler is added after LoadScene but before the first frame is stepped, and the
        // single expected request arrives during that frame.
        context.Container.Resolve<IMessageBusGlobalSubscriber>().Subscribe<EventRequestToken>(e =>
        {
            Assert.Same(context.Container, InjectionSystem.Zenject);
            requests.Add(e);
        });

        Engine.Step();

        Assert.Single(requests);
    }
}
