/*
 * Resume check deciding whether this tutorial step should replay. When checkAlsoCharacter is set,
 * a found character whose VisualLevel is not 1 stops the resume. Otherwise the saved progress from
 * the owner's TutorialController is compared with maxProgressLevel.
 */
using ZaltanixAddons;
using UnityEngine;
using HutongGames.PlayMaker;
using zaltanix.tutorial;
using zaltanix.tutorial.actions;
using zaltanix.injection;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Systems;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
    [ActionCategory("Zaltanix/Tutorial/Resume")]
    public class ProgressResumeStep : ResumableTutorialStep
    {
        public FsmInt maxProgressLevel;

        public FsmBool checkAlsoCharacter;

        public FsmString characterId;
        
        public override bool ShouldResume()
        {
            if (checkAlsoCharacter.Value)
            {
                var characterSystem = InjectionSystem.Zenject.Resolve<ZombiesWarCharacterSystem>();
                var characterModel = characterSystem.GetCharacterModel(characterId.Value);
                // A missing character model does not block the resume; only an existing one with
                // another VisualLevel does.
                if (characterModel != null && characterModel.VisualLevel != 1)
                {
                    return false;
                }
            }
            var owner = Owner.GetComponent<TutorialController>();
            var progressFromFile = owner.GetProgress();
            // With maxProgressLevel 5, saved progress 5 resumes and 6 does not; a progress of
            // exactly 100000 never resumes, even when the maximum is higher.
            if (progressFromFile > maxProgressLevel.Value || progressFromFile == 100000)
            {
                return false;
            }
            return true;
        }
    }
}
