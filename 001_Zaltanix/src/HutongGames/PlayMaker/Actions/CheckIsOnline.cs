using UnityEngine;

using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Multiplayer;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Branches the state machine on whether the event receiver reports being online.
	/// </summary>
	[ActionCategory("Zaltanix/Photon")]
	public class CheckIsOnline : FsmStateAction
	{
		public FsmEvent eventYes;
		public FsmEvent eventNo;

		public CheckIsOnline()
		{

		}
		public override void OnEnter()
		{
			// Exactly one of the two events is sent, so both should be wired to transitions.
			if(MultiplayerMachine.instance.eventReceiver.IsOnline())
			{
                Fsm.Event(eventYes);
			}else{
				Fsm.Event(eventNo);
			}
			Finish();
		}

	}
}
