/*
 * PlayMaker action that, on entering its state, passes the inverse of its flag to EasyTouch's UI
 * compatibility setting and finishes at once.
 */
using ZaltanixAddons;
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
    [ActionCategory("Zaltanix/Tutorial")]
    [Tooltip("Allow easy touch gestures")]
    public class AllowEasyTocuh : FsmStateAction
    {
        [Tooltip("Shows the circular girl")]
        public FsmBool allowEasyTouch;

        public override void OnEnter()
        {
            // Inverted on purpose: allowEasyTouch true turns UI compatibility off, false turns it
            // on.
            HedgehogTeam.EasyTouch.EasyTouch.SetUICompatibily(!allowEasyTouch.Value);
            Finish();
        }
    }
}
