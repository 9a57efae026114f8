/*
 * Task that, on start, sends a new EventRequestToken through the injected global message bus to
 * whatever listens for it.
 */
using zaltanix.game.remotepush;
using zaltanix.kernel;

using Zenject;

using Zaltanix.Messaging;
using Zaltanix.Kernel;

public class TaskDemandToken : zaltanix.taskmanager.Task
{
	[Inject]
	private IMessageBusGlobalSubscriber _messageBus;

	protected override void DoStart()
	{
		_messageBus.Notify<EventRequestToken>(new EventRequestToken());
	}
}
