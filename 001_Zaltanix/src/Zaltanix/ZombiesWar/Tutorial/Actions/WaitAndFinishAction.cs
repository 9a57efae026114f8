/*
 * Holds the state for time.Value seconds by asking the inspector-assigned TutorialController to
 * call Finish after that delay.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
    [ActionCategory("Zaltanix/Tutorial")]
    [Tooltip("Wait for seconds and finish")]
    public class WaitAndFinishAction : FsmStateAction
    {
        [Tooltip("Wait and then call finish")]
        public FsmFloat time;
        public zaltanix.tutorial.TutorialController tutorialController;
        public override void OnEnter()
        {
            // No direct Finish call here; the controller's delayed callback ends the state.
            tutorialController.WaitAndCallCallback(time.Value, Finish);
        }
    }
}
