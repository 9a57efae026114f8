using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public static class EconomyScene
{
    /// <summary>Starts a call and runs frames until it reports back.</summary>
    public static void Wait(Action<Action> call)
    {
        bool done = false;
        call(() => done = true);
        Xunit.Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return done; }, 10000));
    }

    /// <summary>
    /// Loads a scene holding a SceneContext with these installers and the given objects under the game's project
    /// context (its settings pointing at serverUrl), and runs
    /// frames until each DynamicTest among them has reported (or the frames run out). Returns the container.
    /// </summary>
    public static DiContainer Run(string serverUrl, Type[] installers, Type[] objects, int maxFrames = 600)
    {
        GameScenes.Project(serverUrl);
        IntegrationTest.Results.Clear();
        int tests = objects.Count(t => t.IsDefined(typeof(IntegrationTest.DynamicTestAttribute), false));
        SceneContext context = null;
        Engine.RegisterScene("EconomyTest", () =>
        {
            context = Engine.CreateSceneObject<SceneContext>();
            foreach (var type in objects) Engine.CreateSceneObject(type);
            context.Installers = installers.Select(i => (MonoInstaller)Engine.CreateSceneObject(i)).ToArray();
        });
        SceneManager.LoadScene("EconomyTest");
        Engine.RunUntil(() => { Thread.Sleep(1); return IntegrationTest.Results.Select(r => r.Test).Distinct().Count() >= tests; }, maxFrames);
        return context.Container;
    }

    public static Dictionary<string, bool> Results()
    {
        return IntegrationTest.Results.GroupBy(r => r.Test).ToDictionary(g => g.Key, g => g.All(r => r.Passed));
    }
}
