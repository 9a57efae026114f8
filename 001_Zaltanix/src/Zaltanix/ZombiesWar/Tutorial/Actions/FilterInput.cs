/*
 * Limits tutorial touches through the input module of the TutorialController on the FSM's owner.
 * It stores one object name whose touch raises callbacks and a list of names that accept touches
 * silently. It wires the module's handled and unhandled callbacks to the FSM events
 * "OnTouchHandled" and "OnTouchUnhandled". Optionally it starts a timeout coroutine on the module
 * that presses the target button itself. The filter stays on the module after this state finishes,
 * until UnfilterInput clears it. OnExit stops the module's coroutines so a pending timeout cannot
 * fire later.
 */
using ZaltanixAddons;
using UnityEngine;
using HutongGames.PlayMaker;
using zaltanix.tutorial;
using zaltanix.input;
using UnityEngine.UI;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
    [ActionCategory("Zaltanix/Tutorial")]
    [Tooltip("Limita el input al establecido en la accion")]
    public class FilterInput : FsmStateAction
    {
        [Tooltip("Nombre del GameObject de la escena que acepta input y provoca que se llame el callback (si es \"\" todos aceptan input)")]
        public FsmString clickableObject;

        [Tooltip("Nombre de los GameObject de la escena que acepta input pero no provocan que se llamen los callbacks")]
        public FsmString[] clickableWithoutCallbackObjects;
        public FsmBool forceTimeout = false;

        public override void Reset()
        {
            clickableObject = "fdsagdfhgfdhdgasd";
            clickableWithoutCallbackObjects = null;
        }

        public override void OnEnter()
        {
            var owner = Owner.GetComponent<TutorialController>();
            var inputModule = owner.inputModule;
            inputModule.clickableObject = clickableObject.Value;

            // Copies the FsmString values into plain strings, because the module keeps names and
            // not FSM variables; an empty array lets every touch through this list check
            // unfiltered by extra names.
            var covv = new string[clickableWithoutCallbackObjects.Length];
            for(var i=0; i<covv.Length; i++)
            {
                covv[i] = clickableWithoutCallbackObjects[i].Value;
            }
            inputModule.clickableWithoutCallbackObjects = covv;
            inputModule.onTouchUnhandled = () =>
            {
                Fsm.Event("OnTouchUnhandled");
            };
            inputModule.onTouchHandled = () =>
            {
                // Stops any pending timeout so a real touch and a simulated one cannot both send
                // OnTouchHandled.
                inputModule.StopAllCoroutines();
                Fsm.Event("OnTouchHandled");
            };
            
            // The timeout needs a Button on the object named by clickableObject; without one, no
            // timeout is started and only a real touch advances the FSM.
            if(forceTimeout.Value)
            {
                GameObject co = GameObject.Find(clickableObject.Value);
                Button uiButton = co.GetComponent<Button>();
                if (uiButton != null)
                {
                    // After the module's WaitAndTimeout delay, this simulates the click and sends
                    // the same event a real touch would.
                    inputModule.StartCoroutine(inputModule.WaitAndTimeout(() => {
                        uiButton.onClick.Invoke();
                         Fsm.Event("OnTouchHandled");
                    }));
                }
            }


            // Finishes at once; the FSM leaves the state through the events above, which arrive
            // later.
            Finish();
        }

        public override void OnExit()
        {
            base.OnExit();
            if(Owner != null)
            {
                var owner = Owner.GetComponent<TutorialController>();
                if(owner != null)
                {
                    var inputModule = owner.inputModule;
                    if(inputModule != null)
                    {
                        // Leaving the state by any transition cancels the timeout, so a click
                        // cannot be simulated for a step already gone; the null checks cover an
                        // owner or module that was destroyed.
                        inputModule.StopAllCoroutines();
                    }
                }
            }
        }
    }
}
