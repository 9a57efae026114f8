using UnityEngine;

using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Multiplayer;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Stores the Elo delta from the MultiplayerMachine in an FSM float.
	/// </summary>
	[ActionCategory("Zaltanix/Photon")]
	public class GetEloDelta : FsmStateAction
	{
		public FsmFloat storeEloValue;

		public GetEloDelta() {}
		public override void OnEnter()
		{
			// The result is cast to float because FsmFloat only holds a float.
			storeEloValue.Value = (float) MultiplayerMachine.instance.GetEloDelta();
			Finish();
		}

	}
}
