/*
 * Registers the game's data with Zenject: settings and color library from fields assigned on this
 * component, the static model parsed from a JSON resource, and the dynamic player models with the
 * factories and controller around them. Bindings with the "localplayer" id give one shared model;
 * unnamed requests give new ones.
 */
using zaltanix.buildings;
using zaltanix.core.model.character;
using zaltanix.corebase;
using Zaltanix.Core.Game.Arenas;
using Zaltanix.Core.Game.Base.Model.IncrementalSales;
using Zaltanix.Core.Game.Base.Model.Inbox;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Model.Statistics;
using zaltanix.game;
using zaltanix.resources;
using zaltanix.server.model;
using zaltanix.coreserver.friends;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.ZombieWar.Settings;
using Zaltanix.Core.Game.Utils;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace Zaltanix.Game
{
	public class DIGameDataInstaller : MonoInstaller
	{
		[SerializeField]
		private ZombieWarGameSettings _gameSettings;
		[SerializeField]
		private ColorLibrary _colorLibrary;

		public override void InstallBindings ()
		{
			Container.Bind<GameSettings> ().FromInstance (_gameSettings);
			Container.Bind<IColorLibrary> ().FromInstance (_colorLibrary);

			// FromResolve points the interface at the single static model below, so both types
			// give the same instance. The static data ships in Resources/GameStaticModel.json.
			Container.Bind<IGameStaticModel> ().To<ZombieWarGameStaticModel> ().FromResolve ();
			Container.Bind<GameStaticModel> ().AsSingle ().NonLazy ();
			// The JSON is read and parsed while InstallBindings runs, not on first use; if the
			// asset is missing, Resources.Load returns null and reading text throws.
			Container.Bind<ZombieWarGameStaticModel> ().FromInstance (JsonConvert.DeserializeObject<ZombieWarGameStaticModel> (Resources.Load<TextAsset> ("GameStaticModel").text)).AsSingle ().NonLazy ();

			Container.Bind<ZombiesWarGameDynamicModel> ().WithId ("localplayer").AsSingle ().NonLazy ();
			// This unnamed binding has no scope, so each unnamed resolve creates a separate model,
			// not the localplayer one; the unnamed IGameDynamicModel below resolves through it
			// too.
			Container.Bind<ZombiesWarGameDynamicModel> ();
			Container.Bind<IGameDynamicModel> ().WithId ("localplayer").To<ZombiesWarGameDynamicModel> ().AsSingle ().NonLazy ();
			Container.Bind<IGameDynamicModel> ().To<ZombiesWarGameDynamicModel> ().FromResolve ();

			// What the dynamic model builds its characters and chests with.
			Container.Bind<ZombiesWarCharacterFactory> ().AsSingle ();
			Container.BindFactory<ChestModel, ChestFactory> ();
			Container.Bind<Building> ();
			Container.Bind<BuildingsController> ().AsSingle ();
		}
	}
}
