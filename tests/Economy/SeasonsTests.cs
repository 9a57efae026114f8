/*
 * Runs the seasons-load scene test with its installer against a game server process and asserts
 * that it passed.
 */
using System;
using Xunit;
using Zaltanix.Tests.Seasons;

[Collection("Engine")]
public class SeasonsTests : IDisposable
{
    private readonly GameServerProcess _server = new GameServerProcess();

    public void Dispose()
    {
        UnityEngine.Engine.Reset();
        _server.Dispose();
    }

    [Fact]
    public void TheFirstCommitsTestSeasonsLoadPassesAgainstTheServer()
    {
        // The engine is reset here because this class has no constructor to do it.
        UnityEngine.Engine.Reset();
        EconomyScene.Run(_server.Url, new[] { typeof(DITestSeasonsInstaller) }, new[] { typeof(TestSeasonsLoad) });

        Assert.True(EconomyScene.Results()["TestSeasonsLoad"]);
    }
}
