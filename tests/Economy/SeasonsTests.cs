using Xunit;
using Zaltanix.Assets.Game.Scripts.Installers;
using Zaltanix.Core.Game.Base.Model.Seasons;
using Zaltanix.Core.Game.Base.Warehouses;
using Zenject;

[Collection("Engine")]
public class SeasonsTests
{
    [Fact]
    public void ASeasonTakesTheRewardsCarryingItsPrefix()
    {
        UnityEngine.Engine.Reset();
        var container = EconomyScene.Run(new[] { typeof(DISeasonsInstaller) }, new System.Type[0], 1);
        var rewards = container.Resolve<IWarehouse<ISeasonReward>>();
        var seasons = container.Resolve<IWarehouse<ISeason>>();
        foreach (var id in new[] { "S1_GOLD", "S2_GOLD" })
        {
            var reward = (SeasonReward)container.Resolve<SeasonRewardFactory>().Create();
            reward.Id = id;
            rewards.Register(id, reward);
        }
        var season = (Season)container.Resolve<SeasonFactory>().Create();
        season.AssociateWith(new SeasonStaticModel { id = "S1", prizes_prefix = "S1_" });
        seasons.Register("S1", season);

        seasons.ResolveAllReferences();

        Assert.True(season.HasReward(rewards.Find("S1_GOLD")));
        Assert.False(season.HasReward(rewards.Find("S2_GOLD")));
    }
}
