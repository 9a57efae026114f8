/*
 * Binds the chat message factory, so each IFactory<ChatMessage> injection receives one shared
 * ChatFactory instance.
 */
using zaltanix.core.game.chat;
using zaltanix.corebase.Factories;
using Zenject;

namespace Zaltanix.Core.Game.Base.Installers
{
	public class DIFactoriesInstaller : MonoInstaller
	{
		public override void InstallBindings()
		{
			Container.Bind<IFactory<ChatMessage>>().To<ChatFactory>().AsSingle();
		}
	}
}
