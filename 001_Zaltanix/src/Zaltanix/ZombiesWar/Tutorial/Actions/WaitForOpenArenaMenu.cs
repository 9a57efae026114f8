/*
 * A tutorial step that waits for a chosen tutorial message or a timeout. On the message it just
 * finishes; on the timeout it calls GoFightNetwork on the main menu and then finishes.
 */
using UnityEngine;

using HutongGames.PlayMaker;
using Zaltanix.Messaging;
using zaltanix.tutorial;
using Zaltanix.ZombiesWar.Ui;
using Zaltanix.ZombiesWar.Ui.Menus;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
	[ActionCategory("Zaltanix/Tutorial")]
	[Tooltip("Wait for tutorial event")]
	public class WaitForOpenArenaMenu : FsmStateAction
	{
		public TutorialController tutorialController;
		public MESSAGE_EVENTS tutorialEvent;
		[Tooltip("Wait and then call finish")]
		public FsmFloat time;

		private bool forced;

		public override void OnEnter()
		{
			// The flag is reset on each entry so that a state entered again can finish again.
			// Without the reset, a second visit would ignore both the event and the timeout.
			forced = false;
			tutorialController.bus.Subscribe<TutorialMessageEvent>(OnEventReceived);
			// The timer callback still fires after an early event, and the forced flag is what
			// makes it do nothing then.
			tutorialController.WaitAndCallCallback(time.Value, ForceFinish);
		}

		void OnEventReceived(IMessageBusEvent data)
		{
			if (forced)
				return;
			TutorialMessageEvent tutorialData = (TutorialMessageEvent)data;
			if (tutorialData.messageEvent == tutorialEvent)
			{
				tutorialController.bus.UnSubscribe<TutorialMessageEvent>(OnEventReceived);
				forced = true;
				Finish();
			}
		}

		void ForceFinish()
		{
			if (forced)
				return;

			forced = true;
			tutorialController.bus.UnSubscribe<TutorialMessageEvent>(OnEventReceived);

			MainMenu arenaMenu = ZombiesWarMenuProvider.Instance.GetMenuNow<MainMenu>("MainMenu");

			arenaMenu.GoFightNetwork();

			Finish();
		}
	}
}
