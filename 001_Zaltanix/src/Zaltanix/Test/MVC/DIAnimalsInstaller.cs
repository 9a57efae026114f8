/*
 * Registers the scene's laser and animal controllers as single instances under their own types and
 * interfaces. It lets the container build single PurrController and TestMvcInjectedSystem
 * instances, which the animal views receive through injection.
 */
using UnityEngine;
using Zenject;

namespace Zaltanix.Test.MVC
{
    public class DIAnimalsInstaller : MonoInstaller
    {
        public AnimalsController AnimalsController;
        public LaserController LaserController;

        public override void InstallBindings()
        {
            Container.BindAllInterfacesAndSelf<LaserController>().To<LaserController>().FromInstance(LaserController).AsSingle();
            Container.BindAllInterfacesAndSelf<AnimalsController>().To<AnimalsController>().FromInstance(AnimalsController).AsSingle();
            Container.BindAllInterfacesAndSelf<PurrController>().To<PurrController>().AsSingle();
            Container.BindAllInterfacesAndSelf<TestMvcInjectedSystem>().To<TestMvcInjectedSystem>().AsSingle();
        }
    }
}
