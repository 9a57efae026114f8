using UnityEngine;

using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Multiplayer;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Branches on whether the MultiplayerMachine is in its finish flow.
	/// </summary>
	[ActionCategory("Zaltanix/Photon")]
	public class CheckInEndFlow : FsmStateAction
	{
		public FsmEvent eventYes;
		public FsmEvent eventNo;

		public CheckInEndFlow()
		{

		}
		public override void OnEnter()
		{
			// Exactly one of the two events is always sent on entry.
			if(MultiplayerMachine.instance.IsInFinishFlow())
			{
                Fsm.Event(eventYes);
			}else{
				Fsm.Event(eventNo);
			}
			Finish();
		}

	}
}
