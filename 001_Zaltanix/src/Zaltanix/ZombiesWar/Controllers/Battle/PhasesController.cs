/*
 * Tracks which timed battle phase the battle's elapsed time falls in, using the designer-set
 * Phases array of start and finish windows. Initialize resets the state and Play derives the total
 * durations from the Initial, DoubleResources and Overtime entries. Tick then compares the phase
 * found for BattleController.ElapsedTime with CurrentPhase on each call. On a change it either
 * shows the new phase's notification or ends the battle by timeout, and it also drives the
 * running-out countdown notification. During overtime, the death of a turret also ends the battle.
 */
using System;
using Zaltanix.Core.Game.Audio;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Ui.Notifications;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using UnityEngine;
using ZombiesWar.Ui.Notifications;
using ZenjectInject = Zenject.InjectAttribute;

namespace Zaltanix.ZombiesWar.Controllers.Battle
{
    public class PhasesController : MonoBehaviour, IInitializable, Zenject.IInitializable
    {
        /// <summary>
        /// None is the enum's zero value, so it is also what a default PhaseSettings carries when a
        /// lookup finds no matching entry.
        /// </summary>
        public enum EPhase
        {
            None,
            Initial,
            DoubleResources,
            Overtime,
            BattleEnd
        }

        [Serializable]
        public struct PhaseSettings
        {
            public EPhase Phase;
            public float StartTime;
            public float FinishTime;
        }

        public EPhase CurrentPhase { get; private set; }

        [Header("Parameters")]
        public PhaseSettings[] Phases;

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Seconds of regular play before overtime. RemainingTime measures against this, and adds
        /// OvertimeDuration once overtime is current.
        /// </summary>
        public float PreOvertimeDuration { get; private set; }
        public float OvertimeDuration { get; private set; }
        public bool IsPlaying { get; private set; }

        /// <summary>
        /// When RemainingTime drops to this many seconds or fewer, the countdown notification is
        /// shown.
        /// </summary>
        [SerializeField]
        private float _remainingTimeForCountdown;
        [Header("References")]
        [SerializeField]
        private TimeRunningOutNotification _timeRunningOutNotification;
        [SerializeField]
        private zaltanix.ui.Notifications.DoubleResourcesPhaseNotification _doubleResourcesPhaseNotification;
        [SerializeField]
        private OvertimePhaseNotification _overtimePhaseNotification;

        private BattleController _battleController;

        private AudioSystem _audioSystem;

        [ZenjectInject]
        public void InjectDependencies(BattleController battleController)
        {
            _battleController = battleController;
        }

        public void Initialize()
        {
            // Implements both its own IInitializable and Zenject's, so repeated calls are
            // possible; this guard makes every call after the first a no-op.
            if (IsInitialized)
            {
                return;
            }

            CurrentPhase = EPhase.None;

            _timeRunningOutNotification.Initialize();
            _doubleResourcesPhaseNotification.Initialize();
            _overtimePhaseNotification.Initialize();

            IsPlaying = false;
            IsInitialized = true;
        }

        public void Play()
        {
            PhaseSettings initialPhase = FindSettings(EPhase.Initial);
            PhaseSettings doubleResourcesPhase = FindSettings(EPhase.DoubleResources);
            PhaseSettings overtimePhase = FindSettings(EPhase.Overtime);

            // Missing entries come back as default with zero times, which makes these flags false.
            // Example: Initial 0–120, DoubleResources 120–180, Overtime 180–240 gives
            // PreOvertimeDuration 180 and OvertimeDuration 60. Without the Overtime entry it gives
            // 180 and 0. With only Initial it gives 120 and 0.
            bool mustApplyOvertime = overtimePhase.StartTime > initialPhase.FinishTime;
            bool mustApplyDoubleResources = doubleResourcesPhase.StartTime > initialPhase.FinishTime;

            if (mustApplyOvertime)
            {
                PreOvertimeDuration = overtimePhase.StartTime - initialPhase.StartTime;
                OvertimeDuration = overtimePhase.FinishTime - overtimePhase.StartTime;
            }
            else if (mustApplyDoubleResources)
            {
                PreOvertimeDuration = doubleResourcesPhase.FinishTime - initialPhase.StartTime;
                OvertimeDuration = 0;
            }
            else
            {
                PreOvertimeDuration = initialPhase.FinishTime - initialPhase.StartTime;
                OvertimeDuration = 0;
            }

            Resume();
        }

        public void Pause()
        {
            IsPlaying = false;
        }

        public void Resume()
        {
            IsPlaying = true;
        }

        public void Tick(double time, float deltaTime)
        {
            if(!IsPlaying)
            {
                return;
            }

            // The phase is chosen by the battle's elapsed time, not by the time argument, which
            // only feeds the countdown notification.
            PhaseSettings settings = FindSettings(_battleController.ElapsedTime);

            if(settings.Phase != CurrentPhase)
            {
                PhaseSettings currentSettings = FindSettings(CurrentPhase);
                FinishPhase(currentSettings);

                // && binds tighter than ||, so the battle ends either when BattleEnd is reached or
                // when Overtime is reached without a tie in remaining turrets. For example, with
                // player 2 and enemy 1 turrets, the overtime slot ends the battle instead of
                // starting.
                var battleEnded = settings.Phase == EPhase.BattleEnd ||
                                       settings.Phase == EPhase.Overtime && !HasOvertimePhase();

                if(battleEnded)
                {
                    FinishBattleByTimeOut();
                }
                else
                {
                    StartPhase(settings);
                }

                // CurrentPhase is updated even when the battle just ended, so later ticks with the
                // same phase do not fire the transition again.
                CurrentPhase = settings.Phase;
            }

            // Runs on every playing tick, after any phase change, so RemainingTime already
            // reflects an overtime that began this tick.
            RefreshTimeRunningOut(time, deltaTime);
        }

        #region Public API

        #region UI

        /// <summary>
        /// Only DoubleResources and Overtime have notifications; every other phase is ignored.
        /// </summary>
        public void ShowPhaseNotification(PhaseSettings phaseSettings, float duration)
        {
            switch(phaseSettings.Phase)
            {
                case EPhase.DoubleResources:
                    _doubleResourcesPhaseNotification.Show(duration);
                    break;
                case EPhase.Overtime:
                    _overtimePhaseNotification.Show(duration);
                    break;
            }
        }

        public void ShowPhaseNotification(float duration)
        {
            PhaseSettings settings = FindSettings(CurrentPhase);
            switch(settings.Phase)
            {
                case EPhase.DoubleResources:
                    _doubleResourcesPhaseNotification.Show(duration);
                    break;
                case EPhase.Overtime:
                    _overtimePhaseNotification.Show(duration);
                    break;
            }
        }

        public void HidePhaseNotification()
        {
            PhaseSettings settings = FindSettings(CurrentPhase);
            switch(settings.Phase)
            {
                case EPhase.DoubleResources:
                    _doubleResourcesPhaseNotification.Hide();
                    break;
                case EPhase.Overtime:
                    _overtimePhaseNotification.Hide();
                    break;
            }
        }

        #endregion

        #endregion
        
        #region Phase Events

        private void StartPhase(PhaseSettings phaseSettings)
        {
            ShowPhaseNotification(phaseSettings, 4);
        }

        private void FinishPhase(PhaseSettings phaseSettings)
        {


        }

        private void FinishBattleByTimeOut()
        {            
            _timeRunningOutNotification.Hide();
            
            _battleController.FinishByTimeout();
        }

        /// <summary>
        /// Overtime applies only when both factions have the same number of remaining turrets, for
        /// example 1 and 1. For 2 and 1 this returns false.
        /// </summary>
        private bool HasOvertimePhase()
        {
            int playerRemainingTurrets = 0;
            int enemyRemainingTurrets = 0;
            playerRemainingTurrets = _battleController.Factions.CalculateRemainingTurrets(_battleController.PlayerFaction);
            enemyRemainingTurrets = _battleController.Factions.CalculateRemainingTurrets(_battleController.EnemyFaction);
            return playerRemainingTurrets == enemyRemainingTurrets;
        }

        #endregion

        #region Gameplay Events

        public void OnCharacterDeath(CharacterGameplayController character)
        {
            if(CurrentPhase != EPhase.Overtime)
            {
                return;
            }
            var characterDefinition = _battleController.Characters.FindDefinition(character.Model.TemplateId);
            if(characterDefinition == null)
            {
                return;
            }
            // Only turret deaths end the battle, and only while in overtime: the first turret lost
            // in overtime finishes the match by timeout.
            if(characterDefinition.Type != ECardType.Turret)
            {
                return;
            }

            FinishBattleByTimeOut();
        }

        #endregion

        #region TimeRunningOutNotification

        private void RefreshTimeRunningOut(double time, float deltaTime)
        {

            // With PreOvertimeDuration 180, OvertimeDuration 60 and a threshold of 10, elapsed 175
            // leaves 5, so the countdown is shown and ticked. Entering overtime at 180 raises the
            // remaining time to 60, which hides it again.
            if(RemainingTime <= _remainingTimeForCountdown)
            {
                if (!_timeRunningOutNotification.IsVisible)
                {
                    _timeRunningOutNotification.Show();
                }
                _timeRunningOutNotification.Tick(time, deltaTime);
            }
            else if(_timeRunningOutNotification.IsVisible)
            {
                _timeRunningOutNotification.Hide();
            }

        }

        #endregion

        #region Utils

        public bool IsOvertime => CurrentPhase == EPhase.Overtime;

        public bool IsDoubleResourcesPhase => CurrentPhase == EPhase.DoubleResources;

        public float RemainingTime
        {
            get
            {
                if(IsOvertime)
                {
                    // During overtime the remaining time counts toward the end of overtime, so it
                    // jumps up by OvertimeDuration when overtime starts.
                    return (PreOvertimeDuration + OvertimeDuration) - _battleController.ElapsedTime;
                }

                return PreOvertimeDuration - _battleController.ElapsedTime;
            }
        }

        private PhaseSettings FindSettings(EPhase phase)
        {

            foreach(PhaseSettings settings in Phases)
            {

                if(settings.Phase == phase)
                {
                    return settings;
                }

            }

            return default;

        }

        /// <summary>
        /// Returns the first entry whose window contains the time, with both ends inclusive. On a
        /// shared boundary such as 120, array order decides between adjacent phases. If no entry
        /// matches, the default with phase None is returned.
        /// </summary>
        private PhaseSettings FindSettings(float elapsedTime)
        {

            foreach(PhaseSettings settings in Phases)
            {

                if(elapsedTime < settings.StartTime)
                {
                    continue;
                }

                if(elapsedTime > settings.FinishTime)
                {
                    continue;
                }

                return settings;

            }

            return default;

        }

        #endregion

    }
}
