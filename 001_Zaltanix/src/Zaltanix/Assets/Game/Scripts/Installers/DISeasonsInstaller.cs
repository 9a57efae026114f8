/*
 * Registers seasons with Zenject: factories that produce Season and SeasonReward behind their
 * interfaces, plus single instances of both season warehouses and the season system, each
 * reachable through its own type and every interface it implements.
 */
using Zaltanix.Core.Game.Base.Model.Seasons;
using Zaltanix.Core.Game.Base.System;
using Zaltanix.Game.Scripts.Warehouses;
using Zenject;

namespace Zaltanix.Assets.Game.Scripts.Installers
{
	public class DISeasonsInstaller : MonoInstaller
	{
		public override void InstallBindings()
		{
			Container.BindFactory<ISeason, SeasonFactory>().To<Season>();
			Container.BindFactory<ISeasonReward, SeasonRewardFactory>().To<SeasonReward>();
			Container.BindAllInterfacesAndSelf<SeasonsWarehouse>().To<SeasonsWarehouse>().AsSingle();
			Container.BindAllInterfacesAndSelf<SeasonRewardsWarehouse>().To<SeasonRewardsWarehouse>().AsSingle();
			Container.BindAllInterfacesAndSelf<SeasonSystem>().To<SeasonSystem>().AsSingle();
		}
	}
}
