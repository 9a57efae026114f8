using Zaltanix.ZombiesWar.Chests;
using Zenject;

namespace Zaltanix.Game.Installers
{
	public class DIChestsInstaller : MonoInstaller
	{
		public override void InstallBindings()
		{
			// One chest system for the chest widgets, the chest popup, the trucks and the main bar.
			Container.Bind<ZombiesWarChestSystem>().AsSingle();
		}
	}
}
