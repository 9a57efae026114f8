using UnityEngine;

using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Multiplayer;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Branches on whether the MultiplayerMachine reports that a bot match is forced.
	/// </summary>
	[ActionCategory("Zaltanix/Photon")]
	public class IsBotForced : FsmStateAction
	{
        public FsmEvent Forced;
        public FsmEvent NotForced;

		public IsBotForced() {}
		public override void OnEnter()
		{
            // Exactly one of the Forced or NotForced events is sent.
            if(MultiplayerMachine.instance.IsBotForced())
            {
                Fsm.Event(Forced);
            }else{
                Fsm.Event(NotForced);
            }
			
			Finish();
		}

	}
}
