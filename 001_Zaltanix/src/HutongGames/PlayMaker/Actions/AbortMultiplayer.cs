/*
 * PlayMaker state action that, on entering its state, asks the shared multiplayer machine to abort
 * multiplayer, then finishes straight away.
 */
using UnityEngine;

using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Multiplayer;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Zaltanix/Photon")]
	public class AbortMultiplayer : FsmStateAction
	{
		public AbortMultiplayer() {}
		public override void OnEnter()
		{
			MultiplayerMachine.instance.AbortMultiplayer();
			Finish();
		}

	}
}
