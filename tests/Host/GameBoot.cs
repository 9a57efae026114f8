using System;
using System.Threading;
using UnityEngine;
using Xunit;
using zaltanix.taskmanager;

/// <summary>
/// The README's start for a test: a fresh player on a new server stand-in, the game started from its first scene and
/// its boot run to the end.
/// </summary>
public sealed class GameBoot : IDisposable
{
    public readonly GameServerProcess Server = new GameServerProcess();

    public GameBoot()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        GameScenes.Start(Server.Url);
        var tasks = UnityEngine.Object.FindObjectOfType<TaskManager>();
        Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return tasks.bootCompleted; }, 3000));
    }

    public void Dispose()
    {
        Engine.Reset();
        Server.Dispose();
    }

    /// <summary>The text a menu's label field shows.</summary>
    public static string Label(object menu, string field) =>
        ((TMPro.TMP_Text)menu.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(menu)).text;
}
