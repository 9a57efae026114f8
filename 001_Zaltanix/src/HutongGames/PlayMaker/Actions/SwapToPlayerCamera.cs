using UnityEngine;

using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Controllers.Battle;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Switches the battle view to the player camera through the BattleController instance.
	/// </summary>
	[ActionCategory("Zaltanix/ZombiesWarBattle")]
	public class  SwapToPlayerCamera: FsmStateAction
	{
		public  SwapToPlayerCamera(){}
		public override void OnEnter()
		{
		     BattleController.instance.SwapToPlayerCamera();
			Finish();
		}
	}
}
