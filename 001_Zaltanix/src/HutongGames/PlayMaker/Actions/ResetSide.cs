using UnityEngine;

using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Multiplayer;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Asks the MultiplayerMachine to reset the player side.
	/// </summary>
	[ActionCategory("Zaltanix/Photon")]
	public class ResetSide : FsmStateAction
	{
		public ResetSide() {}
		public override void OnEnter()
		{
			MultiplayerMachine.instance.ResetSide();
			Finish();
		}

	}
}
