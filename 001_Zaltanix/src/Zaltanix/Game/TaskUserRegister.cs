using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.user;
using UnityEngine;
using Zenject;

namespace zaltanix.game
{
  /// <summary>
  /// Startup task that registers this device with the server, or logs it in when the server
  /// already knows it; the reply fills the local player's models. A failed call leaves the
  /// task open (CallBase reports it with SyncErrorEvent).
  /// </summary>
  public class TaskUserRegister : taskmanager.Task
  {
    [Inject]
    private CallFactory _callFactory;

    protected override void DoStart()
    {
      CallUserRegister call = _callFactory.Create<CallUserRegister>();
      call.device = SystemInfo.deviceUniqueIdentifier;
      call.Call(reply => Complete());
    }
  }
}
