/*
 * Removes the limits FilterInput placed on the input module of the owner's TutorialController. It
 * clears both name filters and both callbacks, then finishes.
 */
using ZaltanixAddons;
using UnityEngine;
using HutongGames.PlayMaker;
using zaltanix.tutorial;
using zaltanix.input;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
    [ActionCategory("Zaltanix/Tutorial")]
    [Tooltip("Elimina las limitaciones en el input")]
    public class UnfilterInput : FsmStateAction
    {

        public override void Reset()
        {
        }

        public override void OnEnter()
        {
            var owner = Owner.GetComponent<TutorialController>();
            var inputModule = owner.inputModule;
            Unfilter(inputModule);
            Finish();
        }

        /// <summary>
        /// Static, so code outside an FSM state can reset a module the same way.
        /// </summary>
        public static void Unfilter(FilteredInputModule inputModule)
        {
            inputModule.clickableObject = null;
            inputModule.clickableWithoutCallbackObjects = null;
            // With the callbacks cleared, touches no longer send OnTouchHandled or
            // OnTouchUnhandled to the FSM that set them.
            inputModule.onTouchUnhandled = null;
            inputModule.onTouchHandled = null;
        }
    }
}
