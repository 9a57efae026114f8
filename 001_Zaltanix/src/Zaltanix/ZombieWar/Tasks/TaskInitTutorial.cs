/*
 * Picks which tutorial block runs when the task starts by checking tutorial progress in a fixed
 * order, and activates just one of the serialized block controllers. Each branch hides the other
 * blocks, then shows and enables its own and records its number in current. If every checked step
 * is done, or the third step's chapter condition isn't met, the task completes instead. The block8
 * controller is hidden in every branch and shown in none.
 */
using ZombiesWar.Systems;
using ZombiesWar.Systems.Tutorial;
using zaltanix.tutorial;
using zaltanix.taskmanager;
using UnityEngine;
using Zenject;


namespace Zaltanix.ZombieWar.Tasks
{
    public class TaskInitTutorial : Task
    {
        [SerializeField] private TutorialController block2;
        [SerializeField] private TutorialController block4_5;
        [SerializeField] private TutorialController block7;
        [SerializeField] private TutorialController block8;

        [Inject] TutorialSystem tutorialSystem;
        [Inject] ChaptersSystem _chapterSystem;
        
        /// <summary>
        /// Number of the block last enabled, or -1 before any. If DoStart runs again and reaches
        /// the same branch, this stops Enable from being called a second time.
        /// </summary>
        private int current = -1;

        /// <summary>
        /// The checks run in order, so a later block is reached only once every earlier step
        /// reports completed. The third branch also needs IsCompleted to return true for
        /// CHAPTER_001 with 2; otherwise control falls through to Complete, even while the Arena
        /// step is still open.
        /// </summary>
        protected override void DoStart()
        {
            if (!tutorialSystem.IsStepCompleted(ETutorial.block02, TutorialStep.block01))
            {
                if (this.current != 2)
                {
                    this.block4_5.gameObject.SetActive(false);
                    this.block7.gameObject.SetActive(false);
                    this.block8.gameObject.SetActive(false);
                    this.block2.gameObject.SetActive(true);
                    block2.Enable();
                    this.current = 2;   
                }
            }
            else if (!tutorialSystem.IsStepCompleted(ETutorial.block04, TutorialStep.block05_CreateAndSpawn1))
            {
                if (this.current != 4)
                {
                    this.block2.gameObject.SetActive(false);
                    this.block7.gameObject.SetActive(false);
                    this.block8.gameObject.SetActive(false);
                    this.block4_5.gameObject.SetActive(true);
                    block4_5.Enable();
                    this.current = 4;   
                }
            }
            else if (!tutorialSystem.IsStepCompleted(ETutorial.Arena, TutorialStep.block11_WaitRewards) &&
                     _chapterSystem.IsCompleted("CHAPTER_001", 2))
            {
                if (this.current != 7)
                {
                    this.block2.gameObject.SetActive(false);
                    this.block4_5.gameObject.SetActive(false);
                    this.block8.gameObject.SetActive(false);
                    this.block7.gameObject.SetActive(true);
                    block7.Enable();
                    this.current = 7;   
                }
            }
            else
            {
                this.Complete();
                return;
            }
        }

        /// <summary>
        /// Public way to end the task from outside. It uses the same Complete call as the
        /// fall-through branch of DoStart.
        /// </summary>
        public void CompleteTask()
        {
            this.Complete();
        }
    }
}
