using UnityEngine;

using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Multiplayer;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Branches on whether matchmaking has reached its maximum number of search iterations.
	/// </summary>
	[ActionCategory("Zaltanix/Photon")]
	public class MaxEloIterationsReached : FsmStateAction
	{
		public FsmEvent ReachedEvent;
		public FsmEvent NotReachedEvent;

		public MaxEloIterationsReached() {}
		public override void OnEnter()
		{
			// Reads the flag once, on entry, so later changes are not seen by this state.
			if(MultiplayerMachine.instance.MaxSearchIterationsReached)
                Fsm.Event(ReachedEvent);
            else
                Fsm.Event(NotReachedEvent);
			
			Finish();
		}

	}
}
