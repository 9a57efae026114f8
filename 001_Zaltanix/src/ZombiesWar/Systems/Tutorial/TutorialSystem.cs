/*
 * Tracks completion of the configured tutorials in memory by mutating the Tutorial objects held in
 * Settings. SyncWithServer rebuilds the step flags from the local player's progress model, whose
 * currentLevel counts completed steps. CompleteStep marks a step done, sends CallProgressSet when
 * a checkpoint or the last step is reached, reverts its flags if that call fails, and always
 * reports an analytics event. Query methods read the same in-memory flags.
 */
using System;
using UnityEngine;
using Zaltanix.Core.Analytics;
using zaltanix.corebase;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.progress;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zenject;

namespace ZombiesWar.Systems.Tutorial
{
    public class TutorialSystem
    {
        /// <summary>
        /// The Tutorial objects in Settings are the live state: completion flags are written into
        /// them directly.
        /// </summary>
        private readonly Settings _settings;

        /// <summary>
        /// Resolved from the Zenject binding with id "localplayer".
        /// </summary>
        private readonly IGameDynamicModel _gameDynamicModel;
        private readonly CallFactory _callFactory;
        private readonly IAnalyticsProvider _analytics;

        [Serializable]
        public struct Settings
        {
            public Tutorial[] Tutorials;
        }

        public TutorialSystem(Settings settings, [Inject(Id = "localplayer")] IGameDynamicModel gameDynamicModel, CallFactory callFactory, IAnalyticsProvider analytics)
        {
            _gameDynamicModel = gameDynamicModel;
            _callFactory = callFactory;
            _settings = settings;
            _analytics = analytics;
        }
        
        /// <summary>
        /// A progress of k completes step ids 1 through k, so step ids are expected to start at 1
        /// and run in order. With progress 3, steps 1, 2 and 3 are completed and every later step
        /// is cleared.
        /// </summary>
        public void SyncWithServer()
        {
            foreach (var tutorial in _settings.Tutorials)
            {
                int progress = FindProgress(tutorial);
                Debug.Log($"#Tutorial# Tutorial {tutorial.Id} progress is at {progress}");
                
                // Mark all steps has not completed for now, sync it from server progress
                foreach (var step in tutorial.Steps)
                {
                    var stepId = step.Id;
                    UncompleteStepLocal(tutorial, stepId);
                }

                for (int i = 1; i <= progress; i++)
                {
                    CompleteStepLocal(tutorial, i);
                }

                // The tutorial flag is recomputed from the step flags, so a progress that covers
                // every step id marks the whole tutorial complete.
                if (AreAllStepsCompleted(tutorial))
                {
                    CompleteLocal(tutorial);
                }
                else
                {
                    UncompleteLocal(tutorial);
                }
            }
        }

        public bool AreAllStepsCompleted(ETutorial tutorialId)
        {
            var tutorial = FindTutorial(tutorialId);
            return AreAllStepsCompleted(tutorial);
        }

        /// <summary>
        /// A tutorial with no steps counts as complete.
        /// </summary>
        public static bool AreAllStepsCompleted(Tutorial tutorial)
        {
            foreach (var step in tutorial.Steps)
            {
                if (!IsStepCompleted(tutorial, step.Id))
                {
                    return false;
                }
            }

            return true;
        }
        
        /// <summary>
        /// Overload for callers holding a numeric id, which is cast to ETutorial.
        /// </summary>
        public bool AreAllStepsCompleted(int tutorialId) => AreAllStepsCompleted((ETutorial)tutorialId);

        /// <summary>
        /// Completion is derived from the step flags, not from the stored IsCompleted field.
        /// </summary>
        public bool IsCompleted(ETutorial tutorialId)
        {
            var tutorial = FindTutorial(tutorialId);
            return IsCompleted(tutorial);
        }

        public bool IsStepCompleted(ETutorial tutorialId, int step)
        {
            var tutorial = FindTutorial(tutorialId);
            return IsStepCompleted(tutorial, step);
        }

        public bool IsStepCompleted(int tutorialId, int step) => IsStepCompleted((ETutorial)tutorialId, step);

        /// <summary>
        /// CompleteStep marks a step done locally, then reports it to the server and to analytics.
        /// </summary>
        public void CompleteStep(ETutorial tutorialId, int step)
        {
            var tutorial = FindTutorial(tutorialId);

            // The early return on an already completed step keeps a repeated call from sending a
            // second server call and analytics event.
            if (IsStepCompleted(tutorial, step))
            {
                return;
            }
            
            CompleteStepLocal(tutorial, step);
            
            // Execute server call to set the progress
            bool execCall = IsCheckpoint(tutorial, step);

            // This check runs after CompleteStepLocal, so the step just completed counts toward
            // finishing the tutorial.
            if (AreAllStepsCompleted(tutorialId))
            {
                CompleteLocal(tutorial);                
                execCall = true;
            }

            if (execCall) //Its necesary to register progress only when all steps are completed or eatch checkpoint complete
            {
                // The step id is sent as currentLevel, matching SyncWithServer, which completes
                // ids 1 through currentLevel on the next sync.
                var callProgressSet = _callFactory.Create<CallProgressSet>();
                callProgressSet.chapter = tutorial.ProgressId;
                callProgressSet.currentLevel = step;

                callProgressSet.Call(
                    (CallBase reply) =>
                    {
                        // Progress successfully sets
                    }, 
                    (CallBase reply) =>
                    {
                        // Progress failed to set
                        Debug.LogError($"#Tutorial# Server failed to set progress correctly with error {reply.errorCode}. Reverting changes.");
                        // The failure callback runs later. It clears only this step and the
                        // tutorial flag, leaving other steps completed.
                        var failedStep = FindStep(tutorial, step);
                        if (failedStep != null)
                        {
                            failedStep.IsCompleted = false;
                        }
                        tutorial.IsCompleted = false;
                    }
                );
            }
            
            // The analytics event is sent whether or not a server call was made, and before that
            // call replies.
            SendStepCompletedAnalytic(tutorial, step);
        }

        public int FindCheckpoint(ETutorial tutorialId)
        {
            var tutorial = FindTutorial(tutorialId);
            return FindCheckpoint(tutorial);
        }

        /// <summary>
        /// Skips null entries and returns the first step with a matching id, or null if none
        /// matches.
        /// </summary>
        private static Tutorial.Step FindStep(Tutorial tutorial, int step)
        {
            foreach (var tutorialStep in tutorial.Steps)
            {
                if (tutorialStep == null)
                {
                    continue;
                }
                if (tutorialStep.Id != step)
                {
                    continue;
                }
                return tutorialStep;
            }

            return null;
        }

        /// <summary>
        /// Loop indices are treated as step ids. With checkpoints at ids 2 and 4 and only steps 1–3
        /// complete, the method returns 2. With no completed checkpoint it returns 0.
        /// </summary>
        private static int FindCheckpoint(Tutorial tutorial)
        {
            var lastCheckpoint = 0;
            for (int step = 0; step < tutorial.Steps.Length; step++)
            {
                if (!IsCheckpoint(tutorial, step))
                {
                    continue;
                }

                if (!IsStepCompleted(tutorial, step))
                {
                    return lastCheckpoint;
                }

                lastCheckpoint = step;
            }

            return lastCheckpoint;
        }

        private static void CompleteLocal(Tutorial tutorial)
        {
            Debug.Log($"#Tutorial# Completing tutorial {tutorial.Id}");
            tutorial.IsCompleted = true;
        }
        
        private static void UncompleteLocal(Tutorial tutorial)
        {
            Debug.Log($"#Tutorial# Tutorial {tutorial.Id} as uncomplete.");
            tutorial.IsCompleted = false;
        }

        /// <summary>
        /// A missing step is logged as an error, which is what happens when the server progress
        /// exceeds the defined step ids.
        /// </summary>
        private static void CompleteStepLocal(Tutorial tutorial, int step)
        {
            var tutorialStep = FindStep(tutorial, step);

            if (tutorialStep == null)
            {
                Debug.LogError($"#Tutorial# Tutorial {tutorial.Id} has no step {step} defined");
                return;
            }

            Debug.Log($"#Tutorial# Completing step {step} of tutorial {tutorial.Id}");
            tutorialStep.IsCompleted = true;
        }
        
        /// <summary>
        /// A missing step is ignored without logging.
        /// </summary>
        private static void UncompleteStepLocal(Tutorial tutorial, int step)
        {
            var tutorialStep = FindStep(tutorial, step);

            if (tutorialStep == null)
            {
                return;
            }

            tutorialStep.IsCompleted = false;
        }

        private static bool IsCompleted(Tutorial tutorial)
        {
            return AreAllStepsCompleted(tutorial);
        }

        private static bool IsStepCompleted(Tutorial tutorial, int step)
        {
            var tutorialStep = FindStep(tutorial, step);
            if (tutorialStep == null)
            {
                return false;
            }

            return tutorialStep.IsCompleted;
        }

        private static bool IsCheckpoint(Tutorial tutorial, int step)
        {
            var tutorialStep = FindStep(tutorial, step);
            if (tutorialStep == null)
            {
                return false;
            }

            return tutorialStep.IsCheckpoint;
        }

        private ProgressDynamicModel FindTutorialProgressInstance(string id)
        {
            return _gameDynamicModel.GetProgressByTemplateId(id);
        }

        private int FindProgress(ETutorial tutorialId)
        {
            var tutorial = FindTutorial(tutorialId);
            return FindProgress(tutorial);
        }

        private int FindProgress(Tutorial tutorial)
        {
            int progressInt = FindProgress(tutorial.ProgressId);
            return progressInt;
        }
        
        /// <summary>
        /// Returns 0 when the player has no progress record for this id, so a sync leaves every
        /// step cleared.
        /// </summary>
        private int FindProgress(string progressId)
        {
            var progress = FindTutorialProgressInstance(progressId);
            if (progress == null)
            {
                return 0;
            }

            return progress.currentLevel;
        }

        /// <summary>
        /// Returns null when no configured tutorial has this id.
        /// </summary>
        private Tutorial FindTutorial(ETutorial tutorialId)
        {
            foreach (var tutorial in _settings.Tutorials)
            {
                if (tutorial.Id == tutorialId)
                {
                    return tutorial;
                }
            }

            return null;
        }
        
        private void SendStepCompletedAnalytic(Tutorial tutorial, int step)
        {
            // Encodes the tutorial and step into one number; tutorial id 3 at step 7 gives 3007.
            // Step ids of 1000 or more would overlap the next tutorial's range.
            int analyticKey = (int)tutorial.Id*1000 + step;
            var design = new DesignEvent(analyticKey.ToString(), groups: new[] {"Tutorial"});
            
            _analytics.SendEvent(design);
        }
    }
}
