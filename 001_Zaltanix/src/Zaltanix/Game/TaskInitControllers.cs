/*
 * Task that sets dontRunAgain, initializes the injected PooledByTypeController, and completes in
 * the same call.
 */
using Zaltanix.Frameworks.MVC;
using Zaltanix.Messaging;
using zaltanix.taskmanager;
using Zenject;

namespace zaltanix.game
{
  public class TaskInitControllers : Task
  {
    [Inject] private PooledByTypeController pooledByTypeController;


    protected override void DoStart()
    {
			dontRunAgain = true;

			pooledByTypeController.Initialize();

      Complete();
    }
  }
}
