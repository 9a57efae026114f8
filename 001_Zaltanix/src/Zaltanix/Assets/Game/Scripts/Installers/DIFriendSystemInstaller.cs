/*
 * Registers the friends feature with Zenject: one FriendsSystem created at startup, plus the
 * friend server calls. Invite, accept, remove and refresh are also bound as plain types with no
 * scope. Factories are bound for those four and for cancel, so each Create gives a fresh call
 * object.
 */
using zaltanix.corebase;
using zaltanix.coreserver.calls.friends;
using Zenject;

namespace Zaltanix.Assets.Game.Scripts.Installers
{
  internal class DIFriendSystemInstaller : MonoInstaller
  {
    public override void InstallBindings ()
    {
      Container.Bind<FriendsSystem>().AsSingle ().NonLazy ();
      //Calls
      Container.Bind<CallInvite> ();
      Container.Bind<CallAccept> ();
      Container.Bind<CallRemove> ();
      Container.Bind<CallRefresh> ();
      Container.BindFactory<CallInvite, CallInvite.Factory> ().NonLazy ();
      Container.BindFactory<CallAccept, CallAccept.Factory> ().NonLazy ();
      Container.BindFactory<CallRemove, CallRemove.Factory> ().NonLazy ();
      Container.BindFactory<CallCancel, CallCancel.Factory> ().NonLazy ();
      Container.BindFactory<CallRefresh, CallRefresh.Factory> ().NonLazy ();
    }
  }
}
