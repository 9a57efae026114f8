/*
 * Task that stores the device language, converted with ToString, as the chat controller's region
 * and completes without waiting for anything.
 */
using zaltanix.core.game.chat;
using zaltanix.kernel;
using zaltanix.taskmanager;
using Zaltanix.Core.Game.Utils;
using Zenject;
using Zaltanix.Kernel;
using Zaltanix.Messaging;

namespace zaltanix.game
{
	public class TaskInitRegionChat : Task
	{
		[Inject]
		private ChatController _chatController;

		protected override void DoStart()
		{
			var deviceLanguage = LanguageUtil.GetDeviceLanguage();
			var location = deviceLanguage.ToString();
			_chatController.chatRegion = location;
			Complete();
		}
	}
}
