/*
 * Boots the game for a new player and opens the starting BASIC_BOX chest instantly for gems. It
 * then checks the prizes passed to the callback, the new gold and gem totals, and that the chest
 * has left both the warehouse and the player's chest list. Each test gets its own GameBoot through
 * the field initializers, disposed afterwards.
 */
using System;
using System.Linq;
using Xunit;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Chests;
using Zaltanix.ZombiesWar.User;
using zaltanix.corebase;
using zaltanix.coreserver.calls.gachas;
using Zenject;
using static EconomyScene;

/// <summary>The chest system's rules on a fresh player's starting chests, after the game's boot.</summary>
[Collection("Engine")]
public class ChestTests : IDisposable
{
    private readonly GameBoot _game = new GameBoot();
    /// <summary>
    /// Field initializers run in order, so the boot has set up the project context before these
    /// resolve from it.
    /// </summary>
    private readonly ZombiesWarUserModel _player = ProjectContext.Instance.Container.Resolve<ZombiesWarUserModel>("localplayer");
    private readonly ZombiesWarGameDynamicModel _dynamicModel = ProjectContext.Instance.Container.Resolve<ZombiesWarGameDynamicModel>("localplayer");
    private readonly ZombiesWarChestSystem _chestSystem = ProjectContext.Instance.Container.Resolve<ZombiesWarChestSystem>();
    private readonly ChestModel _chest;

    public ChestTests()
    {
        // Single fails unless the new player holds exactly one BASIC_BOX.
        _chest = _dynamicModel.ChestWarehouse.Find(_dynamicModel.playerChests.Values.Single(c => c.templateId == "BASIC_BOX").id);
    }

    public void Dispose()
    {
        _game.Dispose();
    }

    [Fact]
    public void OpeningAChestForGemsGivesItsPrizesToThePlayer()
    {
        TimeSpan left = default(TimeSpan);
        // The price is 10 gems; the remaining time is written into left by reference.
        Assert.Equal(10, _chestSystem.GetOpenInstantlyPriceQuantity(_chest, ref left));
        GachaPrizesModel[] prizes = null;

        // Either callback calls done; on failure prizes stays null and the next assert fails.
        Wait(done => _chestSystem.OpenInstantly(_chest.Id, "0", p => { prizes = p; done(); }, e => done()));

        Assert.Equal(new[] { "gold:50", "gems:2", "SOLDIER_FRAGMENT:10" }, prizes.Select(p => p.json + ":" + p.value));
        Assert.Equal(1000 + 50, _player.resources["gold"].Value);
        // 50 starting gems, minus the 10 paid, plus the 2 won, gives 42.
        Assert.Equal(50 - 10 + 2, _player.resources["gems"].Value);
        Assert.Null(_dynamicModel.ChestWarehouse.Find(_chest.Id));
        Assert.DoesNotContain(_chest.Id, _dynamicModel.playerChests.Keys);
    }
}
