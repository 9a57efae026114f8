/*
 * Shows the small character dialog with localized text and an optional dark background, and plays
 * the talk sound. The state does not end itself; it ends when TutorialUIController invokes the
 * Finish it was given.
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
    public class ShowGirlSmall : GirlAction
    {
        [Tooltip("Dark background behind the girl")]
        public FsmBool darkBackground;

        public override void OnEnter()
        {
            string text = LocalizationSystem.Localize(textKey.Value, TextSheet);

            TutorialUIController._instance.ShowGirlSmall(text, Finish, darkBackground.Value);
            PlayTalkSound();
        }
    }
}
