using UnityEngine;
using DG.Tweening;
using HutongGames.PlayMaker;
using Zaltanix.ZombiesWar.Multiplayer;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Ui.Menus;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Zaltanix/ZombiesWarBattle")]
	public class  StartAnimations: FsmStateAction
	{
		public StartAnimations(){}
		public override void OnEnter()
		{
			BattleMenuAnimator battleMenu = GameObject.FindObjectOfType<BattleMenuAnimator>();
			if (battleMenu != null)
			{
				Sequence sequence = DOTween.Sequence();
				sequence.Append(battleMenu.ShowTopArea());
				// Insert at 0.5 starts the bottom tween at that point on the timeline whatever the
				// top tween's length, so the two overlap when the top one runs longer.
				sequence.Insert(0.5f, battleMenu.ShowBottomArea());
				sequence.Play();
			}
			Finish();
		}
	}
}
