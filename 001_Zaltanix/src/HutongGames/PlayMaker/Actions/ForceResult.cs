using UnityEngine;

using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Controllers.Battle;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Forces the battle result to a win or a loss through the BattleController found in the scene.
	/// </summary>
	[ActionCategory("Zaltanix/Photon")]
	public class ForceResult : FsmStateAction
	{
		public FsmBool win;

		public ForceResult(){}
		public override void OnEnter()
		{
            BattleController battleController = GameObject.FindObjectOfType<BattleController>();
			// With no BattleController in the scene, nothing is forced and the action still
			// finishes.
			if(battleController != null)
				battleController.ForceResult(win.Value);
			Finish();
		}

	}
}
