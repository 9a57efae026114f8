using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace Zaltanix.Tests.Zenject
{
    [Collection("Engine")]
    public class SceneContextTests : IDisposable
    {
        private readonly List<string> _log = new List<string>();

        public SceneContextTests()
        {
            Engine.Reset();
            Application.logMessageReceived += OnLog;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            Engine.Reset();
        }

        private void OnLog(string text, string stack, LogType type) => _log.Add(text);

        public class Clock : ITickable, IInitializable, IDisposable
        {
            public int Ticks, Initializes, Disposes;
            public void Tick() => Ticks++;
            public void Initialize() => Initializes++;
            public void Dispose() => Disposes++;
        }

        public class ClockInstaller : MonoInstaller
        {
            public override void InstallBindings() => Container.BindAllInterfacesAndSelf<Clock>().To<Clock>().AsSingle();
        }

        private static T Load<T>(Action addObjects = null) where T : MonoInstaller
        {
            T installer = null;
            Engine.RegisterScene("Test", () =>
            {
                var context = Engine.CreateSceneObject<SceneContext>();
                installer = Engine.CreateSceneObject<T>();
                context.Installers = new MonoInstaller[] { installer };
                addObjects?.Invoke();
            });
            SceneManager.LoadScene("Test");
            return installer;
        }

        [Fact]
        public void SceneObjectSeesTheServiceItsSceneInstallerBindsBeforeItsInjectMethodRuns()
        {
            Load<SceneInstallerForTest>(() => Engine.CreateSceneObject<RetrieveServiceSecondScene>());

            Assert.Contains("Servicio encontrado", _log);
        }

        [Fact]
        public void ContextInitializesOnceTicksEachFrameAndDisposesWhenTheSceneGoes()
        {
            var installer = Load<ClockInstaller>();
            var clock = installer.Container.Resolve<Clock>();

            Engine.Run(3);
            Engine.Reset();

            Assert.Equal((1, 3, 1), (clock.Initializes, clock.Ticks, clock.Disposes));
        }
    }
}
