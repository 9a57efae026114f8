/*
 * Shows a character dialog with a mask and arrow aimed at a scene object found by name. The mask
 * sprite is loaded by name through the inspector-assigned TutorialController. If the target does
 * not exist yet, the controller re-runs OnEnter every 0.2 seconds until it does. The player's
 * battle camera is used when a BattleController can be resolved, and null otherwise. miniGirl
 * picks the round or small variant. finishCallback picks between waiting for the UI's callback and
 * finishing at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.tutorial;
using zaltanix.injection;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.Utils.Localization;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
    [ActionCategory("Zaltanix/Tutorial")]
    [Tooltip("Shows character dialog with mask")]
    public class ShowGirlSmallMask : GirlAction
    {
        /// <summary>
        /// Must be assigned in the inspector; it supplies both the asset provider and the delayed
        /// retry.
        /// </summary>
        public TutorialController tutorialController;
        
        [Tooltip("Call Finish when the player clicks anywhere in the screen")]
        public FsmBool finishCallback;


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


        public override void OnEnter()
        {
            string text = LocalizationSystem.Localize(textKey.Value, TextSheet);
            Sprite maskSprite = null;
            // An empty sprite name passes a null mask sprite to the UI.
            if (!string.IsNullOrEmpty(sprite.Value))
            {
                maskSprite = tutorialController.assetProvider.ProvideResourceByName<Sprite>(sprite.Value);
            }

            GameObject target = GameObject.Find(targetName.Value);
            if(target == null)
            {
                // Retries with no limit and re-runs localization and sprite loading on every
                // attempt.
                tutorialController.WaitAndCallCallback(0.2f, OnEnter);
                return;
            }

            Camera camera = null;
            // Resolving fails outside a battle; the exception is swallowed and camera stays null.
            try
            {
                camera = InjectionSystem.Zenject.Resolve<BattleController>().PlayerFaction.Camera;
            }catch{
                // Is on menu, so no need to force camera
            }

            // Only the round variant takes verticalPosition.
            if (miniGirl.Value)
            {
                // True hands Finish to the UI so the state waits for it; false passes null and
                // finishes immediately.
                if(finishCallback.Value)
                {
                    TutorialUIController._instance.ShowGirlMiniMask(text, Finish, maskSprite, maskSize.Value, target, camera, verticalPosition.Value, extraPaddingArrow.Value);
                                PlayTalkSound();
                }else{
                    TutorialUIController._instance.ShowGirlMiniMask(text, null, maskSprite, maskSize.Value, target, camera, verticalPosition.Value, extraPaddingArrow.Value);
                                PlayTalkSound();
                    Finish();
                }
                
            }
            else
            {

                if(finishCallback.Value)
                {
                    TutorialUIController._instance.ShowGirlSmallMask(text, Finish, maskSprite, maskSize.Value, target, camera, extraPaddingArrow.Value);
                    PlayTalkSound();
                }
                else
                {
                    TutorialUIController._instance.ShowGirlSmallMask(text, null, maskSprite, maskSize.Value, target, camera, extraPaddingArrow.Value);
                    PlayTalkSound();
                    Finish();
                }
            }

        }
    }
}
