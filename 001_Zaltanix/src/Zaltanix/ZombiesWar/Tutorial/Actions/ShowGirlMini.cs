/*
 * Shows the small round character dialog with text localized from textKey in TextSheet and plays
 * the talk sound. FinishOnClick chooses between two modes. In the first, Finish is handed to
 * TutorialUIController and the state ends when the UI invokes it. In the second, no callback is
 * given and the state ends at once.
 */
using ZaltanixAddons;
using UnityEngine;
using HutongGames.PlayMaker;
using zaltanix.input.actions.touch;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.Utils.Localization;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
    [ActionCategory("Zaltanix/Tutorial")]
    [Tooltip("Shows character dialog")]
    public class ShowGirlMini : GirlAction
    {
        public bool FinishOnClick = true;

        [Tooltip("Dark background behind the girl")]
        public FsmBool darkBackground;

        [Tooltip("ExtraPadding")]
        public FsmFloat extraPadding;

        public override void OnEnter()
        {
            string text = LocalizationSystem.Localize(textKey.Value, TextSheet);
            if (FinishOnClick)
            {
                // The state stays active until TutorialUIController calls the Finish passed here.
                TutorialUIController._instance.ShowGirlMini(text, Finish, extraPadding.Value, darkBackground.Value);
                PlayTalkSound();
            }
            else
            {
                // A null callback means the dialog stays on screen after this state has moved on.
                TutorialUIController._instance.ShowGirlMini(text, null, extraPadding.Value, darkBackground.Value);
                PlayTalkSound();
                base.Finish();
            }
        }
    }
}
