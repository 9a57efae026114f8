/*
 * Zenject bindings for the seasons tests. It registers a single message bus, GameDynamicModel
 * under "localplayer", factories that build plain Season and SeasonReward objects, and one
 * instance each of the two season warehouses and the season system.
 */
using Zaltanix.Game.Scripts.Warehouses;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using Zaltanix.Core.Game.Base.Model.Seasons;
using Zaltanix.Core.Game.Base.System;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Game;
using Zaltanix.Messaging;
using Zenject;

namespace Zaltanix.Tests.Seasons
{
    public class DITestSeasonsInstaller : MonoInstaller
    {
        public override void InstallBindings() {
            Container.Bind<IMessageBus>().To<MessageBus>().AsSingle();
            // Registered by all its interfaces and its own type, under the id "localplayer".
            Container.BindAllInterfacesAndSelf<GameDynamicModel>().WithId("localplayer").To<GameDynamicModel>().AsSingle();


            //Seasons models
            Container.BindFactory<ISeason, SeasonFactory>().To<Season>();
            // Each Create on this factory returns a new SeasonReward.
            Container.BindFactory<ISeasonReward, SeasonRewardFactory>().To<SeasonReward>();

            //Seasons Warehouses
            Container.BindAllInterfacesAndSelf<SeasonRewardsWarehouse>().To<SeasonRewardsWarehouse>().AsSingle();
            // One shared instance, requested either by an interface such as IWarehouse<ISeason> or
            // by its own type.
            Container.BindAllInterfacesAndSelf<SeasonsWarehouse>().To<SeasonsWarehouse>().AsSingle();

            //Seasons Systems
            Container.BindAllInterfacesAndSelf<SeasonSystem>().To<SeasonSystem>().AsSingle();
        }
    }
}
