using Zaltanix.Frameworks.Statistics;
using Zenject;

namespace Zaltanix.Game.Installers
{
	public class DIStatisticsInstaller : MonoInstaller
	{
		public override void InstallBindings()
		{
			// The statistics system answers both as itself (ZombiesWarUserController) and as
			// IStatisticsProvider (quests, tests).
			Container.BindAllInterfacesAndSelf<StatisticsSystem>().To<StatisticsSystem>().AsSingle();
			Container.BindFactory<Statistic, Statistic.Factory>();
		}
	}
}
