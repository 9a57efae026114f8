using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game.Authentication;
using Zaltanix.Game.Installers;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.game;
using zaltanix.taskmanager;
using Zenject;

namespace Zaltanix.Tests.Platform
{
    [Collection("Engine")]
    public class SignInTests
    {
        public class ServerInstaller : MonoInstaller
        {
            public override void InstallBindings()
            {
                Container.Bind<CoreServerSettings>().FromInstance(new CoreServerSettings());
                Container.Bind<CallFactory>().AsSingle();
                Container.Bind<UserModel>().AsSingle();
                Container.Bind<IMessageBusGlobalSubscriber>().To<MessageBus>().AsSingle();
            }
        }

        [Fact]
        public void OnTheFirstRunTheBoundSignInAnswersNotSignedInAndTheTaskCompletes()
        {
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            SceneContext context = null;
            TaskManager boot = null;
            Engine.RegisterScene("Boot", () =>
            {
                context = Engine.CreateSceneObject<SceneContext>();
                context.Installers = new MonoInstaller[]
                {
                    Engine.CreateSceneObject<DIPlatformInstaller>(), Engine.CreateSceneObject<ServerInstaller>()
                };
                Engine.CreateSceneObject<AudioSystem>();
                boot = Engine.CreateSceneObject<TaskManager>();
                new GameObject("TaskAuthenticate").AddComponent<TaskAuthenticate>().transform.SetParent(boot.transform);
            });
            SceneManager.LoadScene("Boot");
            Engine.Step();

            boot.StartTasks();

            Assert.True(boot.bootCompleted);
            Assert.True(PlayerPrefsX.GetBool("HasTriedAuthentication", false));
            var signIn = context.Container.Resolve<IAuthenticationSystem>();
            Assert.IsType<EditorAuthenticationSystem>(signIn);
            Assert.False(signIn.IsAuthenticated());
        }
    }
}
