using UnityEngine;

using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Multiplayer;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Starts the shared MultiplayerMachine from a state and finishes at once.
	/// </summary>
	[ActionCategory("Zaltanix/Photon")]
	public class Init : FsmStateAction
	{
		public Init() {}
		public override void OnEnter()
		{
			MultiplayerMachine.instance.Init();
			Finish();
		}
	
	}
}
