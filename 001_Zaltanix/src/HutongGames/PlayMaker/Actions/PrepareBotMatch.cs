using UnityEngine;

using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Multiplayer;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Asks the MultiplayerMachine to start a match against a bot.
	/// </summary>
	[ActionCategory("Zaltanix/Photon")]
	public class PrepareBotMatch : FsmStateAction
	{
		public PrepareBotMatch() {}
		public override void OnEnter()
		{
			MultiplayerMachine.instance.StartBot();
			Finish();
		}

	}
}
