using Xunit;
using Zenject;

namespace Zaltanix.Tests.Zenject
{
    public class DiContainerTests
    {
        public interface IModel { }
        public class Model : IModel { }

        public class Holder
        {
            [Inject(Id = "localplayer")] public IModel Local;
            [Inject] public IModel Any;
            [Inject(Optional = true)] public Holder Missing;
        }

        public class Menu
        {
            public string Order = "";
            [Inject] private void InjectDependencies(Model model) { Order += "base"; }
        }

        public class PrizeMenu : Menu
        {
            [Inject] private void InjectDependencies(IModel model) { Order += ">derived"; }
        }

        public class Prize
        {
            public readonly string Id, Resource;
            public readonly Model Model;
            public Prize(string id, string resource, Model model) { Id = id; Resource = resource; Model = model; }
            public class Factory : Factory<string, string, Prize> { }
        }

        public class RarePrize : Prize
        {
            public RarePrize(string id, string resource, Model model) : base(id, resource, model) { }
        }

        [Fact]
        public void IdBindingIsSharedSingleWhileTheUnnamedOneResolvesThroughTheTransientConcrete()
        {
            // As DIGameDataInstaller binds the local player's model.
            var container = new DiContainer();
            container.Bind<Model>().WithId("localplayer").AsSingle().NonLazy();
            container.Bind<Model>();
            container.Bind<IModel>().WithId("localplayer").To<Model>().AsSingle().NonLazy();
            container.Bind<IModel>().To<Model>().FromResolve();

            var holder = container.Instantiate<Holder>();

            Assert.Same(container.Resolve<Model>("localplayer"), holder.Local);
            Assert.Same(holder.Local, container.Resolve<IModel>("localplayer"));
            Assert.NotSame(holder.Local, holder.Any);
            Assert.NotSame(container.Resolve<IModel>(), container.Resolve<IModel>());
            Assert.Null(holder.Missing);
        }

        [Fact]
        public void MissingRequiredBindingThrowsNamingTheMember()
        {
            var container = new DiContainer();
            container.Bind<IModel>().WithId("localplayer").To<Model>().AsSingle();

            var error = Assert.Throws<ZenjectException>(() => container.Inject(new Holder()));
            Assert.Contains("Any", error.Message);
        }

        [Fact]
        public void InterfaceFromResolveGetsTheConcreteSingle()
        {
            // As DIWarehousesInstaller binds each IWarehouse<T> to its warehouse.
            var container = new DiContainer();
            container.Bind<IModel>().To<Model>().FromResolve();
            container.Bind<Model>().AsSingle().NonLazy();

            Assert.Same(container.Resolve<Model>(), container.Resolve<IModel>());
        }

        [Fact]
        public void InjectMethodsOfBaseClassRunBeforeTheSubclassOnes()
        {
            var container = new DiContainer();
            container.BindAllInterfacesAndSelf<Model>().To<Model>().AsSingle();

            Assert.Equal("base>derived", container.Instantiate<PrizeMenu>().Order);
        }

        [Fact]
        public void FactoryCreatesItsBoundTypeWithItsArgumentsInOrderAndTheRestFromTheContainer()
        {
            var container = new DiContainer();
            container.Bind<Model>().AsSingle();
            container.BindFactory<string, string, Prize, Prize.Factory>().To<RarePrize>();

            var prize = container.Resolve<Prize.Factory>().Create("p1", "gold");

            Assert.IsType<RarePrize>(prize);
            Assert.Equal(("p1", "gold"), (prize.Id, prize.Resource));
            Assert.Same(container.Resolve<Model>(), prize.Model);
            Assert.NotSame(prize, container.Resolve<Prize.Factory>().Create("p1", "gold"));
        }
    }
}
