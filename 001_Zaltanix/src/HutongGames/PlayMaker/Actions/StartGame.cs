using UnityEngine;

using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Controllers.Battle;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Starts the battle through the BattleController instance.
	/// </summary>
	[ActionCategory("Zaltanix/ZombiesWarBattle")]
	public class  StartGame: FsmStateAction
	{
		public StartGame(){}
		public override void OnEnter()
		{
		     BattleController.instance.StartGame();
			Finish();
		}
	}
}
