using System;
using System.Threading;
using UnityEngine;
using Xunit;
using zaltanix.taskmanager;
using Zenject;

/// <summary>
/// The README's start for a test: a fresh player on a new server stand-in, the game started from its first scene and
/// its boot run to the end.
/// </summary>
public sealed class GameBoot : IDisposable
{
    public readonly GameServerProcess Server = new GameServerProcess();

    /// <param name="account">What the player's account holds on the server before this start, done through the game's
    /// own project context and calls.</param>
    public GameBoot(Action<DiContainer> account = null)
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        if (account != null)
        {
            GameScenes.Project(Server.Url);
            account(ProjectContext.Instance.Container);
            Engine.Reset();
        }
        GameScenes.Start(Server.Url);
        var tasks = UnityEngine.Object.FindObjectOfType<TaskManager>();
        Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return tasks.bootCompleted; }, 3000));
    }

    public void Dispose()
    {
        Engine.Reset();
        Server.Dispose();
    }

    /// <summary>Runs frames until the condition holds, at most frames of them.</summary>
    public static void Until(Func<bool> condition, int frames = 3000) =>
        Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return condition(); }, frames));

    /// <summary>The text a menu's label field shows.</summary>
    public static string Label(object menu, string field) =>
        ((TMPro.TMP_Text)menu.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(menu)).text;
}
