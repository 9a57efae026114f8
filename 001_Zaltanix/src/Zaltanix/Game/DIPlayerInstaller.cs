/*
 * Binds Player with no scope, so every resolve builds a new Player.
 */
using zaltanix.corebase;
using Zenject;

namespace zaltanix.game
{
	public class DIPlayerInstaller : MonoInstaller<DIPlayerInstaller>
	{
		public override void InstallBindings ()
		{
			Container.Bind<Player>();
		}
	}
}
