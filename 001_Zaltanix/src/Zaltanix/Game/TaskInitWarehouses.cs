using Zaltanix.ZombiesWar.Base;
using Zenject;

namespace zaltanix.game
{
  /// <summary>
  /// Startup task that builds the local player's warehouses from the data the login filled in.
  /// </summary>
  public class TaskInitWarehouses : taskmanager.Task
  {
    [Inject(Id = "localplayer")]
    private ZombiesWarGameDynamicModel _gameDynamicModel;

    protected override void DoStart()
    {
      _gameDynamicModel.Init();
      Complete();
    }
  }
}
