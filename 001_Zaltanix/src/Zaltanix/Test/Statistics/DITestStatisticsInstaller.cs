/*
 * Zenject bindings for the statistics tests. It registers one static game model, one dynamic game
 * model under the id "localplayer", and one ProgressWarehouse serving IWarehouse<Progress>.
 */
using Zaltanix.Game.Warehouses;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Frameworks.Statistics;
using zaltanix.corebase;
using Zaltanix.Game;
using Zaltanix.Messaging;
using Zenject;

namespace Zaltanix.Test.Statistics
{
    public class DITestStatisticsInstaller : MonoInstaller
    {
        public override void InstallBindings() {
            Container.Bind<IGameStaticModel>().To<GameStaticModel>().AsSingle();
            // The tests inject this with Id = "localplayer". A request without that id does not
            // match this binding.
            Container.Bind<IGameDynamicModel>().WithId("localplayer").To<GameDynamicModel>().AsSingle();
            Container.Bind<IWarehouse<Progress>>().To<ProgressWarehouse>().AsSingle();            
        }
    }
}
