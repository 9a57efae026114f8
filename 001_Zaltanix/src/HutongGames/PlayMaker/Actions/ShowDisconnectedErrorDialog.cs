using UnityEngine;

using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Multiplayer;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Asks the MultiplayerMachine to show the disconnection error dialog.
	/// </summary>
	[ActionCategory("Zaltanix/Photon")]
	public class ShowDisconnectedErrorDialog : FsmStateAction
	{
		public ShowDisconnectedErrorDialog() {}
		public override void OnEnter()
		{
			MultiplayerMachine.instance.ShowDisconnectedErrorDialog();
			Finish();
		}

	}
}
