/*
 * Tests that a scene context runs its installer. Each test registers a scene whose build callback
 * creates a SceneContext, any extra scene objects and one installer, loads that scene, then checks
 * what the installer's container resolves or what was logged. The constructor and Dispose reset
 * the shared Engine and attach or detach the log listener around every test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zaltanix.Test.MVC;
using Zenject;
using Random = UnityEngine.Random;

namespace Zaltanix.Tests.Zenject
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel, so they do not overlap on the
    /// shared Engine state.
    /// </summary>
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

        /// <summary>
        /// The installer is assigned inside the build callback, so the returned value is the one
        /// created when LoadScene runs that callback. Extra objects are created after the context
        /// and before the installer.
        /// </summary>
        private static T Load<T>(Action addObjects = null) where T : MonoInstaller
        {
            T installer = null;
            Engine.RegisterScene("Test", () =>
            {
                var context = Engine.CreateSceneObject<SceneContext>();
                addObjects?.Invoke();
                installer = Engine.CreateSceneObject<T>();
                context.Installers = new MonoInstaller[] { installer };
            });
            SceneManager.LoadScene("Test");
            return installer;
        }

        [Fact]
        public void AnimalsInstallerBindsItsSceneControllersAndSharedSinglesWhoseSystemIsInitialized()
        {
            // A seed whose first Range(0, 5) is not 0, so an initialized system reads other than [0...0].
            var seed = Enumerable.Range(1, 100).First(s => { Random.InitState(s); return Random.Range(0, 5) != 0; });
            Random.InitState(seed);
            // Unity's integer Range excludes its upper bound; if min is 3, max is drawn from 3 to
            // 5.
            int min = Random.Range(0, 5), max = Random.Range(min, min * 2);
            // Reseeding makes the system under test draw the same min and max values again.
            Random.InitState(seed);
            LaserController lasers = null;
            AnimalsController animals = null;
            CatView view = null;
            var installer = Load<DIAnimalsInstaller>(() =>
            {
                lasers = Engine.CreateSceneObject<LaserController>();
                animals = Engine.CreateSceneObject<AnimalsController>();
                view = Engine.CreateSceneObject<CatView>();
            });
            Engine.Step();
            var container = installer.Container;
            lasers.Initialize();
            view.UpdateView(new Dog());

            Assert.Same(lasers, container.Resolve<LaserController>());
            Assert.Same(animals, container.Resolve<AnimalsController>());
            Assert.Same(container.Resolve<PurrController>(), view.PurrController);
            // One instance must back both the concrete binding and the IInitializable binding.
            Assert.Same(container.Resolve<TestMvcInjectedSystem>(), container.Resolve<IInitializable>());
            Assert.Equal("Guau![" + min + "..." + max + "]", view.Text.text);
        }

        [Fact]
        public void SceneObjectSeesTheServiceItsSceneInstallerBindsBeforeItsInjectMethodRuns()
        {
            Load<SceneInstallerForTest>(() => Engine.CreateSceneObject<RetrieveServiceSecondScene>());

            Assert.Contains("Servicio encontrado", _log);
        }
    }
}
