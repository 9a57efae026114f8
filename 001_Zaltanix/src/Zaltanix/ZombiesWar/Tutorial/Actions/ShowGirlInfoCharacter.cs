/*
 * A tutorial step that shows the character dialog over a named object, choosing the mini or small
 * mask layout by a flag. On click, it finishes the state and opens character info from the squad
 * menu. The sprite, target and camera are collected the same way as in the sibling actions before
 * the UI call, and the talk sound plays for either layout.
 */
using zaltanix.tutorial;
using zaltanix.tutorial.playmakeractions;
using Zaltanix.ZombiesWar.Ui;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Utils.Localization;
using HutongGames.PlayMaker;
using UnityEngine;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.ZombiesWar.Ui.Widgets.Cards;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
	[ActionCategory("Zaltanix/Tutorial")]
	[Tooltip("Shows character dialog with mask to open chest")]
	public class ShowGirlInfoCharacter : GirlAction
	{
		public TutorialController tutorialController;

		[Tooltip("Mask sprite")]
		public FsmString sprite;
		[Tooltip("Mask sprite size")]
		public FsmVector2 maskSize;
		[Tooltip("Mask target gameobject")]
		public FsmString targetName;

		[Tooltip("Mini")]
		public FsmBool miniGirl;

		public override void OnEnter()
		{
			string text = LocalizationSystem.Localize(textKey.Value, TextSheet);
			Sprite sprite = null;
			if (!string.IsNullOrEmpty(this.sprite.Value))
			{
				sprite = tutorialController.assetProvider.ProvideResourceByName<Sprite>(this.sprite.Value, false, CleanType.AfterScene);
			}
			GameObject target = GameObject.Find(targetName.Value);
			Camera targetCamera = null;
			try
			{
				BattleController battleController = zaltanix.injection.InjectionSystem.Zenject.Resolve<BattleController>();
				targetCamera = battleController.PlayerFaction.Camera;
			}
			catch
			{

			}
			// When miniGirl is true, the mini layout is used with a 0 for its numeric argument;
			// when false, the small layout is used. Both layouts get zero arrow padding.
			if (miniGirl.Value)
			{
				TutorialUIController._instance.ShowGirlMiniMask(text, OnClick, sprite, maskSize.Value, target, targetCamera, 0, Vector2.zero);
			}
			else
			{
				TutorialUIController._instance.ShowGirlSmallMask(text, OnClick, sprite, maskSize.Value, target, targetCamera, Vector2.zero);
			}
			PlayTalkSound();
		}

		private void OnClick()
		{
			Finish();
			// The squad menu is looked up by name at click time, not when the state is entered.
			SquadMenu squadMenu = ZombiesWarMenuProvider.Instance.GetMenuNow<SquadMenu>("SquadMenu");
			squadMenu.OnInfoCharacterClick();
		}
	}
}
