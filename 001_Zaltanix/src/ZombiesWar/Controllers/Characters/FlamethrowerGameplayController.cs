/*
 * Adds a timed bury and surface routine to a limited-life character that drives a base animator
 * and a turret animator. Each routine is a DOTween sequence stored in _sequence. Starting a new
 * routine first completes any running one with its callbacks, so the flags and collider land in
 * the state the earlier move would have reached before the new move begins.
 */
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay.Areas;
using Zaltanix.ZombieWar.Model.Characters;
using Zaltanix.ZombiesWar.Ui.Widgets;
using DG.Tweening;
using UnityEngine;

namespace ZombiesWar.Controllers.Characters
{
    public class FlamethrowerGameplayController : LimitedLifeGameplayController, IUndergroundHidable
    {
        /// <summary>
        /// Starts false and changes together with the collider, inside the last callback of each
        /// routine that touches it.
        /// </summary>
        public bool IsBuried { get; private set; }

        [SerializeField] private Animator _baseAnimator;
        [SerializeField] private Animator _turretAnimator;

        private Sequence _sequence;

        /// <summary>
        /// Opens the base, waits 1 s, raises the turret, waits 0.5 s, then enables the collider and
        /// clears IsBuried. The character can't be hit until 1.5 s in.
        /// </summary>
        public void AppearFromUnderground()
        {
            if (_sequence != null && !_sequence.IsComplete()) _sequence.Complete(true);

            Sequence sequence = DOTween.Sequence();
            sequence.AppendCallback(() =>
            {
                _baseAnimator.SetBool("IsOpen", true);
            });
            
            sequence.AppendInterval(1);
            
            sequence.AppendCallback(() =>
            {
                _turretAnimator.SetBool("IsBuried", false);
            });
            
            sequence.AppendInterval(0.5f);
            
            sequence.AppendCallback(() =>
            {
                View.Collider.enabled = true;
                IsBuried = false;
            });

            sequence.Play();

            _sequence = sequence;
        }

        /// <summary>
        /// Runs in reverse order. The turret sinks first, after 0.5 s the collider is disabled and
        /// IsBuried set, and the base closes 2 s later, 2.5 s in total.
        /// </summary>
        public void HideUnderground()
        {
            if (_sequence != null && !_sequence.IsComplete()) _sequence.Complete(true);

            Sequence sequence = DOTween.Sequence();
            
            sequence.AppendCallback(() =>
            {
                _turretAnimator.SetBool("IsBuried", true);
            });
            
            sequence.AppendInterval(0.5f);
            
            sequence.AppendCallback(() =>
            {
                View.Collider.enabled = false;
                IsBuried = true;
            });
            
            sequence.AppendInterval(2);
            
            sequence.AppendCallback(() =>
            {
                _baseAnimator.SetBool("IsOpen", false);
            });
            
            sequence.Play();

            _sequence = sequence;
        }
    }
}
