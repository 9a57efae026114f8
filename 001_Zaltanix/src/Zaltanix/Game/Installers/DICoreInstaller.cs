using zaltanix.core.game.chat;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.controllers;
using Zaltanix.Messaging;
using UnityEngine;
using Zenject;

namespace Zaltanix.Game.Installers
{
	/// <summary>
	/// The game's core, kept across scenes: the kernel, the message bus, the server's settings, clock and calls, and the chat.
	/// </summary>
	public class DICoreInstaller : MonoInstaller
	{
		[SerializeField]
		private zaltanix.kernel.Kernel _kernel;
		[SerializeField]
		private CoreServerSettings _serverSettings;

		public override void InstallBindings()
		{
			Container.Bind<zaltanix.kernel.Kernel>().FromInstance(_kernel);
			Container.BindAllInterfacesAndSelf<MessageBus>().To<MessageBus>().AsSingle();

			Container.Bind<CoreServerSettings>().FromInstance(_serverSettings);
			Container.BindAllInterfacesAndSelf<ServerTimeController>().To<ServerTimeController>().AsSingle();
			Container.Bind<CallFactory>().AsSingle();
			Container.BindFactory<CallUserRegister, CallUserRegister.Factory>();

			Container.Bind<ChatController>().AsSingle();
		}
	}
}
