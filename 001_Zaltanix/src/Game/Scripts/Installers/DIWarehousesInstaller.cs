/*
 * Registers nine warehouses with Zenject, one for each stored model type: buildings, characters,
 * inventories, items, players, progress, arenas, statistics and chests. Each pair binds the
 * generic IWarehouse interface with FromResolve to the concrete class. The concrete class is bound
 * AsSingle and NonLazy, so asking for either type gives the same instance, built when the
 * container starts rather than on first request.
 */
using zaltanix.buildings;
using zaltanix.core.model.character;
using zaltanix.corebase;
using Zaltanix.Assets.Game.Scripts.Warehouses;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Frameworks.Statistics;
using Zaltanix.Game.Warehouses;
using Zenject;
using Character = zaltanix.core.model.character.Character;

namespace Game.Scripts.Installers
{
  public class DIWarehousesInstaller : MonoInstaller
  {
		public override void InstallBindings ()
		{
      // FromResolve looks up the concrete binding at resolve time, so it depends on the AsSingle
      // line that follows, and the order within each pair does not matter.
      Container.Bind<IWarehouse<Building>>().To<BuildingWarehouse>().FromResolve ();
			Container.Bind<BuildingWarehouse>().AsSingle().NonLazy ();

	    Container.Bind<IWarehouse<Character>>().To<CharacterWarehouse>().FromResolve();
  		Container.Bind<CharacterWarehouse>().AsSingle().NonLazy ();

  		Container.Bind<IWarehouse<Inventory>>().To<InventoryWarehouse>().FromResolve ();
	    Container.Bind<InventoryWarehouse>().AsSingle().NonLazy ();
      
      Container.Bind<IWarehouse<Item>>().To<ItemWarehouse>().FromResolve ();
      Container.Bind<ItemWarehouse>().AsSingle().NonLazy ();

      Container.Bind<IWarehouse<Player>>().To<PlayerWarehouse>().FromResolve ();
      Container.Bind<PlayerWarehouse>().AsSingle().NonLazy ();

			Container.Bind<IWarehouse<Progress>>().To<ProgressWarehouse>().FromResolve();
			Container.Bind<ProgressWarehouse>().AsSingle().NonLazy();

			Container.Bind<IWarehouse<Zaltanix.Core.Game.Arenas.Arena>>().To<ArenasWarehouse>().FromResolve();
			Container.Bind<ArenasWarehouse>().AsSingle().NonLazy();

			Container.Bind<IWarehouse<Statistic>>().To<StatisticsWarehouse>().FromResolve();
			Container.Bind<StatisticsWarehouse>().AsSingle().NonLazy();

			Container.Bind<IWarehouse<ChestModel>>().To<ChestWarehouse>().FromResolve();
			Container.Bind<ChestWarehouse>().AsSingle().NonLazy();
        }
  }
}
