using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game.Authentication;
using Zaltanix.ZombiesWar.Systems;
using zaltanix.inapp;
using zaltanix.video;
using UnityEngine;
using Zenject;

namespace Zaltanix.Game.Installers
{
	public class DIPlatformInstaller : MonoInstaller
	{
		[SerializeField]
		private AudioSystem _audioSystem;

		public override void InstallBindings()
		{
			Container.Bind<AudioSystem>().FromInstance(_audioSystem);
			Container.Bind<IInitializable>().FromInstance(_audioSystem);

			// Sign-in goes to the social network of the platform the game is built for.
#if UNITY_ANDROID
			Container.Bind<IAuthenticationSystem>().To<AndroidAuthenticationSystem>().AsSingle();
#elif UNITY_IOS
			Container.Bind<IAuthenticationSystem>().To<IOsAuthenticationSystem>().AsSingle();
#else
			Container.Bind<IAuthenticationSystem>().To<EditorAuthenticationSystem>().AsSingle();
#endif

			Container.BindAllInterfacesAndSelf<VideoAdSystem>().To<VideoAdSystem>().AsSingle();
			Container.BindAllInterfacesAndSelf<InAppSystem>().To<InAppSystem>().AsSingle();
			Container.Bind<IInGameSystem>().To<InGameSystem>().AsSingle();
			Container.Bind<IAssetProvider>().To<ResourcesAssetProvider>().AsSingle();
			Container.Bind<Valravn>().AsSingle();
		}
	}
}
