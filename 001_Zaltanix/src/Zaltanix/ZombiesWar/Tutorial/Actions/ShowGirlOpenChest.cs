/*
 * A tutorial step that masks a chest widget found by name and shows the character dialog in the
 * mini or small layout. On click, it finishes the state and opens that chest's info popup. The
 * mini layout takes the designer-set vertical position and arrow padding, while the small layout
 * takes only the arrow padding. The target name is used twice: to place the mask on enter, and to
 * find the ChestWidget again on click.
 */
using zaltanix.tutorial;
using zaltanix.tutorial.playmakeractions;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Utils.Localization;
using HutongGames.PlayMaker;
using UnityEngine;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.Core.Game.AssetsProviders;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
	[ActionCategory("Zaltanix/Tutorial")]
	[Tooltip("Shows character dialog with mask to open chest")]
	public class ShowGirlOpenChest : GirlAction
	{
		public TutorialController tutorialController;

		[Tooltip("Mask sprite")]
		public FsmString sprite;
		[Tooltip("Mask sprite size")]
		public FsmVector2 maskSize;
		[Tooltip("Mask target gameobject")]
		public FsmString targetName;
		[Tooltip("Shows the circular girl")]
		public FsmBool miniGirl;

		[Tooltip("Verticla position extra padding where the mini gilr will appear")]
		public FsmFloat verticalPosition;

        [Tooltip("Arrow padding position")]
		public FsmVector2 extraPaddingArrow;

        [Tooltip("Start Unlocking or open")]
		public FsmBool openBox;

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
			// If resolving the camera throws, targetCamera is left null and the step goes on
			// without it.
			try
			{
				BattleController battleController = zaltanix.injection.InjectionSystem.Zenject.Resolve<BattleController>();
				targetCamera = battleController.PlayerFaction.Camera;
			}
			catch
			{

			}
			// Each branch plays the talk sound itself, right after showing its layout.
			if (miniGirl.Value)
			{
				TutorialUIController._instance.ShowGirlMiniMask(text, OnClick, sprite, maskSize.Value, target, targetCamera, verticalPosition.Value, extraPaddingArrow.Value);
				PlayTalkSound();
			}
			else
			{
				TutorialUIController._instance.ShowGirlSmallMask(text, OnClick, sprite, maskSize.Value, target, targetCamera, extraPaddingArrow.Value);
				PlayTalkSound();
			}
		}

		private void OnClick()
		{
			Finish();
			// The chest is looked up again by the same name when clicked, so that object must
			// still exist and carry a ChestWidget for the popup call to succeed.
			ChestWidget chestWidget = GameObject.Find(targetName.Value).GetComponent<ChestWidget>();
			if (openBox.Value)
			{
				chestWidget.ShowInfoChestPopup();
			}
			else
			{
				chestWidget.ShowInfoChestPopup();
			}
		}
	}
}
