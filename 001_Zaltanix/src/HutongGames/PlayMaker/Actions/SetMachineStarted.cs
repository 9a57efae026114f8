using UnityEngine;

using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Multiplayer;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Marks the MultiplayerMachine as started.
	/// </summary>
	[ActionCategory("Zaltanix/Photon")]
	public class SetMachineStarted : FsmStateAction
	{
		public SetMachineStarted() {}
		public override void OnEnter()
		{
			MultiplayerMachine.instance.SetMachineStarted();
			Finish();
		}
	}
}
