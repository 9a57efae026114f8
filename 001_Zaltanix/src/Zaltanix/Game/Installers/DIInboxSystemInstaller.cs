/*
 * Binds a single CoreInBoxSystem, created when the container starts rather than on first use.
 */
using Zaltanix.Core.Game.Base.Systems;
using Zenject;

namespace Zaltanix.Game.Installers
{
	public class DIInboxSystemInstaller : MonoInstaller
	{
		public override void InstallBindings()
		{
			Container.Bind<CoreInBoxSystem>().AsSingle().NonLazy();
		}
	}
}
