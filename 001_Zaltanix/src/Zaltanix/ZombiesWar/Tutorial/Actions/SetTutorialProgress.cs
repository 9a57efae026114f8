/*
 * Writes progressLevel into the TutorialController on the FSM's owner and finishes; this is the
 * value ProgressResumeStep later reads back through GetProgress.
 */
using ZaltanixAddons;
using UnityEngine;
using HutongGames.PlayMaker;
using zaltanix.tutorial;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
    [ActionCategory("Zaltanix/Tutorial")]
    public class SetTutorialProgress : FsmStateAction
    {
        public FsmInt progressLevel;
        
        public override void OnEnter()
        {
            var owner = Owner.GetComponent<TutorialController>();
            owner.SetProgress(progressLevel.Value);
            Finish();
        }
    }
}
