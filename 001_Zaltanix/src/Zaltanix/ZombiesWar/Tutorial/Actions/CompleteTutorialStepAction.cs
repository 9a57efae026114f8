/*
 * PlayMaker action that, on entering its state, resolves the TutorialSystem from the Zenject
 * container and marks the chosen step of the chosen tutorial as complete. It then finishes in the
 * same frame.
 */
using zaltanix.injection;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;
using ZombiesWar.Systems.Tutorial;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
    [ActionCategory("Zaltanix/Tutorial")]
    [Tooltip("Completes a step of the tutorial")]
    public class CompleteTutorialStepAction : FsmStateAction
    {
        public ETutorial Tutorial;

        public FsmInt Step;
        
        private TutorialSystem _tutorialSystem;
        
        public override void OnEnter()
        {
            // Resolved again on every entry, so the container must already be built when this
            // state runs.
            _tutorialSystem = InjectionSystem.Zenject.Resolve<TutorialSystem>();
            
            _tutorialSystem.CompleteStep(Tutorial, Step.Value);
            Finish();
        }
    }
}
