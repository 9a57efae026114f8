using UnityEngine;

using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Multiplayer;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Tells the event receiver to show the cancel button.
	/// </summary>
	[ActionCategory("Zaltanix/Photon")]
	public class ShowCancelButton : FsmStateAction
	{
		public ShowCancelButton() {}
		public override void OnEnter()
		{
			MultiplayerMachine.instance.eventReceiver.OnShowCancelButton();
			Finish();
		}

	}
}
