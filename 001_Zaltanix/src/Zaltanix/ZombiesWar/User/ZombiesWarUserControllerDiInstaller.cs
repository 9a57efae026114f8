/*
 * Registers the local user's model, controller and view with the Zenject container. The controller
 * is the component assigned in the inspector, and its initial view is bound under the id
 * localUserView.
 */
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Calls;
using zaltanix.corebase;
using zaltanix.corebase.encounters;
using zaltanix.corebase.user;
using zaltanix.corebaseserver.user.content;
using zaltanix.coreserver.content;
using Zaltanix.Frameworks.MVC;
using Zaltanix.ZombiesWar.Content.Analytics;
using Zenject;

namespace Zaltanix.ZombiesWar.User
{
  public class
    DIZombiesWarUserControllerInstaller : MonoInstaller<
      DIZombiesWarUserControllerInstaller>
  {
    /// <summary>
    /// Must hold a ZombiesWarUserController; otherwise the cast in the concrete binding below
    /// throws an InvalidCastException.
    /// </summary>
    public UserController userController;

    public override void InstallBindings()
    {
      // The local user's model, which the controller's view shows and the server calls fill.
      Container.Bind<ZombiesWarUserModel>().WithId("localplayer").AsSingle();
      Container.Bind<UserModel>().WithId("localplayer").To<ZombiesWarUserModel>().AsSingle();
      Container.Bind<UserModel>().To<ZombiesWarUserModel>().AsSingle();

      // Exposes the assigned instance as UserController and under every interface that
      // UserController implements.
      Container.BindAllInterfacesAndSelf<UserController>()
        .To<ZombiesWarUserController>()
        .FromInstance(userController)
        .AsSingle();

      Container.Bind<UserView>()
        .WithId("localUserView")
        .FromInstance(userController.InitialView)
        .AsSingle();

      Container.Bind<ZombiesWarUserController>()
        .FromInstance((ZombiesWarUserController)userController)
        .AsSingle();
    }
  }
}
