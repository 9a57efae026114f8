/*
 * Binds the analytics providers and the assertion system as singletons in the Zenject container.
 */
using Zaltanix.Core.Analytics;
using Zaltanix.Frameworks.Assertion.Systems;
using Zenject;

namespace Zaltanix.Game.Installers
{
	public class DIAnalyticsInstaller : MonoInstaller
	{
		public override void InstallBindings()
		{
			// GameAnalytics takes the game's events; AppsFlyer is only started.
			Container.BindAllInterfacesAndSelf<GameAnalyticsProvider>().To<GameAnalyticsProvider>().AsSingle();
			// Also bound as its own class, so it can be injected by that type.
			Container.Bind<AppsFlyerAnalyticsProvider>().AsSingle();
			Container.Bind<IInitializable>().To<AppsFlyerAnalyticsProvider>().AsSingle();
			// Unless callers pass another mode, failed checks throw.
			Container.Bind<IAssertionSystem>().To<AssertionSystem>().AsSingle();
		}
	}
}
