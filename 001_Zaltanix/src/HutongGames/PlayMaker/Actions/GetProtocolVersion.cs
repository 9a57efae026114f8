using UnityEngine;

using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Multiplayer;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Stores the multiplayer protocol version string in an FSM string variable.
	/// </summary>
	[ActionCategory("Zaltanix/Photon")]
	public class GetProtocolVersion : FsmStateAction
	{
		public FsmString storeIn;

		public GetProtocolVersion() {}
		public override void OnEnter()
		{
			storeIn.Value= (MultiplayerMachine.instance.GetProtocolVersion());
			Finish();
		}

	}
}
