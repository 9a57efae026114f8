using System;
using System.Collections;
using UnityEngine;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Messaging;
using zaltanix.input;
using Zenject;
using ZombiesWar.Systems.Tutorial;

namespace zaltanix.tutorial
{
    /// <summary>
    /// One block of the tutorial: the state machine on this object runs it once enabled. Its progress
    /// is the tutorial's in the TutorialSystem: the steps completed in a row from the first, or
    /// Completed once all are.
    /// </summary>
    public class TutorialController : MonoBehaviour
    {
        public const int Completed = 100000;

        public ETutorial tutorial;
        public FilteredInputModule inputModule;

        [Inject]
        public IMessageBus bus;

        [Inject]
        public IAssetProvider assetProvider;

        [Inject]
        private TutorialSystem _tutorialSystem;

        public void Enable()
        {
            GetComponent<PlayMakerFSM>().enabled = true;
        }

        public int GetProgress()
        {
            if (_tutorialSystem.IsCompleted(tutorial))
            {
                return Completed;
            }

            int progress = 0;
            while (_tutorialSystem.IsStepCompleted(tutorial, progress + 1))
            {
                progress++;
            }
            return progress;
        }

        public void SetProgress(int step)
        {
            _tutorialSystem.CompleteStep(tutorial, step);
        }

        public void WaitAndCallCallback(float seconds, Action callback)
        {
            StartCoroutine(WaitAndCall(seconds, callback));
        }

        private IEnumerator WaitAndCall(float seconds, Action callback)
        {
            yield return new WaitForSeconds(seconds);
            callback();
        }
    }
}
