/*
 * Shows a mission-objective banner whose visible texts and images depend on the game mode, then
 * plays its animation. Each show hides every element before it enables one set, so no set from an
 * earlier show lingers. The banner stays inactive until a Show method runs, and FinishAnimation
 * hides it again.
 */
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using TMPro;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>
    /// A single Initialize method satisfies both IInitializable interfaces, so whichever caller
    /// runs it hides the popup and sets IsInitialized.
    /// </summary>
    public class MissionObjectivePopup : MonoBehaviour, Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, Zenject.IInitializable
    {
        [SerializeField] private TextMeshProUGUI textBoss;
        [SerializeField] private TextMeshProUGUI textRival;
        [SerializeField] private TextMeshProUGUI textZombies1;
        [SerializeField] private TextMeshProUGUI textZombies2;
        [SerializeField] private TextMeshProUGUI textFinishZombies;
        [SerializeField] private GameObject imgZombies;
        [SerializeField] private GameObject imgBoss;
        [SerializeField] private GameObject imgRival1;
        [SerializeField] private GameObject imgRival2;
        [SerializeField] private Animator animator;
        
        public bool IsInitialized { get; private set; }
        
        public void Initialize()
        {
            gameObject.SetActive(false);
            IsInitialized = true;
        }

        /// <summary>
        /// Hides all nine texts and images, so only the set chosen by the current show ends up
        /// visible.
        /// </summary>
        protected void DisableAll()
        {
            textBoss.gameObject.SetActive(false);
            textRival.gameObject.SetActive(false);
            textZombies1.gameObject.SetActive(false);
            textZombies2.gameObject.SetActive(false);
            textFinishZombies.gameObject.SetActive(false);
            imgZombies.gameObject.SetActive(false);
            imgBoss.gameObject.SetActive(false);
            imgRival1.gameObject.SetActive(false);
            imgRival2.gameObject.SetActive(false);
        }

        public void ShowFinishZombies()
        {
            DisableAll();
            
            textFinishZombies.gameObject.SetActive(true);

            StartAnimation();
        }
        
        public void ShowGameMode(EGameMode gameMode)
        {
            DisableAll();

            // Normal and FightSurvivors share the rival layout. Any other mode matches no case, so
            // every element stays hidden but the animation still plays.
            switch (gameMode)
            {
                case EGameMode.Normal:
                case EGameMode.FightSurvivors:
                     textRival.gameObject.SetActive(true);
                     imgRival1.SetActive(true);
                     imgRival2.SetActive(true);
                    break;
                case EGameMode.KillBoss:
                    textBoss.gameObject.SetActive(true);
                    imgBoss.SetActive(true);
                    break;
                case EGameMode.SurviveHorde:
                    textZombies1.gameObject.SetActive(true);
                    textZombies2.gameObject.SetActive(true);
                    imgZombies.SetActive(true);
                    break;
            }
            
            StartAnimation();
        }

        /// <summary>
        /// Activates the object before setting the trigger, so the Animator is enabled when it
        /// reads it. The trigger name must match a parameter in the Animator controller.
        /// </summary>
        private void StartAnimation()
        {
            gameObject.SetActive(true);
            animator.SetTrigger("StartAnimation");
        }
        
        /// <summary>
        /// Deactivating the root hides the whole banner; the child states set by the last show stay
        /// as they are until the next DisableAll.
        /// </summary>
        public void FinishAnimation()
        {
            gameObject.SetActive(false);
        }
    }
}
