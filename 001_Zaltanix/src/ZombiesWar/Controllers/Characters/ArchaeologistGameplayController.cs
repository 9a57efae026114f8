/*
 * Makes the character dodge melee hits by rolling away. A melee hit with a known source, taken
 * after the cooldown has expired, is cancelled and starts a roll, and all damage during a roll is
 * ignored. Roll cooldown, distance and duration come from the template's Values when settings are
 * applied, replacing the inspector values. When the roll ends, the AI resumes focused on the
 * attacker.
 */
using DG.Tweening;
using UnityEngine;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Model.Battle;

namespace ZombiesWar.Controllers.Characters
{
    public class ArchaeologistGameplayController : CharacterGameplayController
    {
        #region Properties

        public bool IsRolling { get; private set; }

        #endregion

        #region Fields

        [SerializeField]
        private float _rollCooldown;
        [SerializeField]
        private float _rollDistance;
        [SerializeField]
        private float _rollDuration;

        private IEntity _attackSource;
        /// <summary>
        /// Counts down every tick through PosTick and may go negative; a dodge is allowed once it
        /// is zero or below.
        /// </summary>
        private float _rollCooldownTime = 0;

        #endregion
        
        #region Results

        protected override void PosApplySettings(int level, ZombiesWarCharacterStaticModel template)
        {
            _rollCooldown = template.Values[0];
            _rollDistance = template.Values[1];
            _rollDuration = template.Values[2];
        }

        #endregion

        #region Damage

        /// <summary>
        /// Returning 0 makes ApplyDamage stop before HP, view or events change. The roll direction
        /// points away from the attacker's body.
        /// </summary>
        protected override float PreApplyDamage(
            IEntity source, 
            float amount, 
            EDamageType damageType
        ) {
            if (IsRolling) {
                return 0;
            }

            var shouldDodge = source != null
                && _rollCooldownTime <= 0
                && damageType == EDamageType.Melee;
                
            if (shouldDodge) {
                var direction = (transform.position - source.Body.position).normalized;
                Roll(direction);
                _attackSource = source;
                return 0;
            }

            return base.PreApplyDamage(source, amount, damageType);
        }

        #endregion

        #region IUpdate

        protected override void PosTick(double time, float deltaTime)
        {
            _rollCooldownTime -= deltaTime;
        }

        #endregion

        #region Logic

        /// <summary>
        /// The cooldown restarts even when the view is not an ArchaeologistGameplayView; in that
        /// case no roll plays and IsRolling stays false. The landing point is clamped inside the
        /// scene plane. The sequence first turns toward the source for 0.25 seconds, then rolls for
        /// _rollDuration.
        /// </summary>
        public void Roll(Vector3 direction)
        {
            _rollCooldownTime = _rollCooldown;

            var progressBarController = View as ArchaeologistGameplayView;
            if (progressBarController == null) {
                return;
            }

            var targetPosition = View.Body.position + direction * _rollDistance;
            targetPosition = BattleController.SceneSettings.ScenePlane.ConvertToPointInside(targetPosition);

            var sequence = DOTween.Sequence();
            sequence.AppendCallback(OnRollStart);
            sequence.Append(progressBarController.Look(direction * -1, .25f));
            sequence.Append(progressBarController.Roll(targetPosition, _rollDuration));
            sequence.AppendCallback(OnRollFinish);
            sequence.Play();
        }

        #endregion

        #region Callbacks

        private void OnRollStart()
        {
            IsRolling = true;
            StopThinking();
        }

        /// <summary>
        /// FocusOn also zeroes the AI's target-change timer, so the attacker stays the target for
        /// at least TIME_NEXT_TARGET_STEP.
        /// </summary>
        private void OnRollFinish()
        {
            IsRolling = false;
            StartThinking();
            
            var attackSource = BattleController.Characters.FindCharacterController(_attackSource.GUID);
            AI.FocusOn(attackSource);
        }

        #endregion
    }
}
