/*
 * Hides the tutorial character dialog through the static TutorialUIController instance and
 * finishes at once; that instance must exist before this state runs.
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
    [Tooltip("Hide character dialog")]
    public class HideGirl : FsmStateAction
    {

        public override void OnEnter()
        {
            TutorialUIController._instance.Hide();
            Finish();
        }
    }
}
