/*
 * Binds SceneService as a single instance, so every component injected from this container shares
 * one object.
 */
using UnityEngine;
using Zenject;

public class SceneInstallerForTest : MonoInstaller<SceneInstallerForTest>
{
    public override void InstallBindings()
    {
        Container.Bind<SceneService>().AsSingle();
    }
}

public class SceneService
{
    public int testNumber;
}
