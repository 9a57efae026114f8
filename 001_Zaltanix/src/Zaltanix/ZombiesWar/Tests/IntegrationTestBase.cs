/*
 * Base for integration tests that builds a minimal runtime: a KernelHack with no scenes and
 * auto-start off, plus a Zenject SceneContext whose container injects the test and other objects.
 * Setup must run before SetupInject, which needs sc, and Register needs the injected factory.
 */
using UnityEngine;
using Zenject;
using zaltanix.kernel;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.calls;
using System;

namespace Zaltanix.ZombiesWar.Tests {
    public class IntegrationTestBase {

        bool alreadySetup;

        [Inject] CallUserRegister.Factory _registerCallFactory;
        SceneContext sc;


        protected void Setup() {
            // alreadySetup is set only in SetupInject, so a second Setup before it makes another
            // kernel and context and replaces sc.
            if (!alreadySetup) {
                GameObject kernelGO = new GameObject("KernelHack");
                KernelHack kernel = kernelGO.AddComponent<KernelHack>();
                kernel.settings = new KernelSettings();
                kernel.settings.scenes = new SceneModel[0];
                kernel.settings.autoStartTasks = false;

                var scGO = new GameObject();
                sc = scGO.AddComponent<SceneContext>();
            }
        }

        protected void SetupInject() {
            DiContainer container = sc.Container;
            // Fills the [Inject] field _registerCallFactory that Register uses.
            container.Inject(this);
            alreadySetup = true;
        }

        protected void InjectIn(object g) {
            sc.Container.Inject(g);
        }

        protected void Register(Action onSuccess, Action onFailure) {
            CallUserRegister call = _registerCallFactory.Create();
            call.Call(
                reply => {
                    onSuccess();
                },
                reply => {
                    onFailure();
                }
            );
        }

    }
}
