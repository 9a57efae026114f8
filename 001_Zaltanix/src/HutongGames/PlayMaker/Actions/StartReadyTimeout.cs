using UnityEngine;

using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Multiplayer;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Asks the MultiplayerMachine to start its ready timeout.
	/// </summary>
	[ActionCategory("Zaltanix/Photon")]
	public class StartReadyTimeout : FsmStateAction
	{
		public StartReadyTimeout() {}
		public override void OnEnter()
		{
			MultiplayerMachine.instance.StartReadyTimeout();
			Finish();
		}

	}
}
