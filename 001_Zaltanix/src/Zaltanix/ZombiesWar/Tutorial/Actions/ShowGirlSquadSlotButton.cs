/*
 * A tutorial step that masks a squad slot found by name with the character dialog, in the mini or
 * small layout per a flag. On click, it finishes the state and triggers that slot's button
 * handler. On enter, it gathers the text, an optional mask sprite and the battle camera when one
 * resolves, and hands them to the tutorial UI controller.
 */
using zaltanix.tutorial;
using zaltanix.tutorial.playmakeractions;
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
	public class ShowGirlSquadSlotButton : GirlAction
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
				// The sprite is requested with CleanType.AfterScene; a null or empty name leaves
				// it null.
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
			// The same target name locates the SquadSlotInfoWidget at click time, so the button
			// handler runs on the slot the mask pointed at.
			SquadSlotInfoWidget squadSlotInfoWidget = GameObject.Find(targetName.Value).GetComponent<SquadSlotInfoWidget>();
			squadSlotInfoWidget.OnSquadSlotButtonClick();
		}
	}
}
