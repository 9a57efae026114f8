using System.Collections.Generic;
using Newtonsoft.Json;
using Xunit;
using Zaltanix.ZombiesWar.Multiplayer;

public class MultiplayerPlayerDataTests
{
    [Fact]
    public void PlayerDataSentAsJsonReachesTheRivalWithTheFlagsItOmits()
    {
        var sent = new MultiplayerPlayerData("u1", "Ann", 1200, "Clan", 7, new Dictionary<string, string> { { "flag", "red" } }) { showElo = false };
        var json = JsonConvert.SerializeObject(sent).Replace(",\"showTurrets\":true", "");

        var received = new MultiplayerPlayerData();
        JsonConvert.PopulateObject(json, received);

        Assert.Equal("Ann", received.Name);
        Assert.Equal(1200, received.Elo);
        Assert.Equal("red", received.ClanVisuals["flag"]);
        Assert.False(received.showElo);
        Assert.True(received.showTurrets);
    }
}
