/*
 * Strikes up to _lighingsCount enemy characters inside a field of view around the target position,
 * one lightning bolt at a time. Prepare allocates the target buffer once, sets the field radius
 * and the position, and scales the area particles to the field's diameter. Cast shows the area
 * effect and sound and reports after _lightingDelay. Execute refreshes the field, fills _targets
 * through FindTargets and queues one ThrowThunder per target, spaced by _delayBetweenLightings,
 * then finishes after another _lightingDelay. Damage is sent as an RPC to all clients through the
 * battle network, carrying a locally computed remaining health. Tick does nothing.
 */
using System;
using Zaltanix.Core.Game.Audio;
using Zaltanix.ZombiesWar.Controllers;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay.Sight;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Utils.Data;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Gameplay.Spells
{
    public class DeathRaySpellView : SpellView
    {
        [Header("Parameters")]
        [SerializeField] private int _lighingsCount;
        [SerializeField] private float _lightingDelay;
        [SerializeField] private float _delayBetweenLightings; 
        
        [Header("References")]
        [SerializeField] private FieldOfView _fieldOfView;
        [SerializeField] private ParticleSystem _areaParticles;
        [SerializeField] private ParticleSystem _lightingParticles;
        
        [Header("Sound")]
        [SerializeField] private string _preparationSound;
        [SerializeField] private string _executionSound;

        private BattleController _battleController;
        private AudioSystem _audioSystem;
        
        /// <summary>
        /// Allocated only on the first Prepare, with capacity _lighingsCount, and reused by every
        /// later cast.
        /// </summary>
        private FixedArray<CharacterGameplayController> _targets;
        
        [Inject]
        public void InjectDependencies(BattleController battleController, AudioSystem audioSystem)
        {
            _battleController = battleController;
            _audioSystem = audioSystem;
        }
        
        public override void Prepare()
        {
            if (_targets == null)
                _targets = new FixedArray<CharacterGameplayController>(_lighingsCount, false);

            _fieldOfView.Initialize();
            _fieldOfView.Radius = Model.Radius;
            
            transform.position = Model.TargetPosition;
            // Scale is the diameter on every axis: a radius of 3 gives a scale of (6, 6, 6).
            _areaParticles.transform.localScale = Vector3.one * Model.Radius * 2f;
        }
        
        public override void Cast(Action onCastFinishedAction)
        {
            var sequence = DOTween.Sequence();
            
            sequence.AppendCallback(() =>
            {
                _areaParticles.Play();
                _audioSystem.Play(_preparationSound);
            });
            
            sequence.AppendInterval(_lightingDelay);

            sequence.AppendCallback(() =>
            {
                onCastFinishedAction();
            });

            sequence.Play();
        }

        public override void Execute(Action onExecutionFinished)
        {
            var sequence = DOTween.Sequence();
            // Refreshed here so Entities holds the characters inside the field at execution time,
            // not at Prepare.
            _fieldOfView.RefreshTargets();
                
            FindTargets(_fieldOfView.Entities, _targets);

            // Each target adds a strike and an interval, so n targets take n ×
            // _delayBetweenLightings plus the final _lightingDelay: 3 targets with 0.2 s and 0.5 s
            // finish after 1.1 s.
            foreach (var target in _targets)
            {
                if (target == null) continue;
                
                // Captured by the callback; the damage is dealt when the sequence reaches this
                // step, not while the loop runs.
                var thunderTarget = target;
                    
                sequence.AppendCallback(() =>
                {
                    ThrowThunder(thunderTarget);
                });
                    
                sequence.AppendInterval(_delayBetweenLightings);
            }
            
            sequence.AppendInterval(_lightingDelay);
            
            sequence.AppendCallback(() => onExecutionFinished());
            
            sequence.Play();
        }
        
        private void FindTargets(FixedArray<CharacterGameplayController> entities, FixedArray<CharacterGameplayController> output)
        {
            // Makes one selection pass per entity; each pass asks FindBetterTarget for one
            // candidate and evicts a target first if the buffer is full. A pass that finds no
            // candidate adds nothing.
            for (var i = 0; i < entities.Count; i++)
            {
                var target = FindBetterTarget(entities, output);

                if (target == null)
                    continue;

                // MakeRoomForBetterTarget works on _targets, which is the same buffer that Execute
                // passes in as output.
                if (output.IsFull)
                    MakeRoomForBetterTarget(_targets);

                output.Add(target);
            }
        }

        /// <summary>
        /// Returns the first valid entity that is not already a target, is not friendly to the
        /// caster's faction, and beats some slot, either because that slot holds an invalid
        /// character or because it holds one with lower Hp. With a current target at Hp 40, a
        /// candidate at Hp 70 is returned, so higher-Hp enemies are preferred.
        /// </summary>
        private CharacterGameplayController FindBetterTarget(FixedArray<CharacterGameplayController> posibleTargets, FixedArray<CharacterGameplayController> currentTargets)
        {
            foreach (var posibleTarget in posibleTargets)
            {
                if (!CharactersController.IsValid(posibleTarget)) continue;
                
                foreach (var currentTarget in currentTargets)
                {
                    // Checked inside the inner loop, so a candidate already in the buffer is
                    // skipped for every slot.
                    if (currentTargets.Contains(posibleTarget)) continue;

                    if (_battleController.Factions.AreFriends(Model.Faction, posibleTarget.Model.Faction)) continue;

                    if (!CharactersController.IsValid(currentTarget))
                        return posibleTarget;
                    
                    if (currentTarget.Model.Hp < posibleTarget.Model.Hp)
                        return posibleTarget;
                }
            }

            return null;
        }

        private void MakeRoomForBetterTarget(FixedArray<CharacterGameplayController> currentTargets)
        {
            CharacterGameplayController worstTarget = null;
            
            // Scans all Size slots; the first invalid character found is removed at once and the
            // scan ends, otherwise the lowest-Hp target is removed. With targets at Hp 30, 10 and
            // 50, the one at 10 goes.
            for (int i = 0; i < currentTargets.Size; i++)
            {
                if (!CharactersController.IsValid(currentTargets[i]))
                {
                    currentTargets.Remove(i, false);
                    return;
                }

                // The strict comparison keeps the earliest of targets with equal Hp as the worst.
                var isTargetWorst = worstTarget == null || worstTarget.Model.Hp > currentTargets[i].Model.Hp;
                
                if (isTargetWorst)
                    worstTarget = currentTargets[i];
            }
            
            if (worstTarget == null)
                return;

            currentTargets.Remove(worstTarget, true);
        }

        private void ThrowThunder(CharacterGameplayController target)
        {
            _audioSystem.Play(_executionSound);
            _areaParticles.Stop();
            _lightingParticles.transform.position = target.View.Body.position;
            _lightingParticles.Play();

            // SpellView.GUID reads the bound model's GUID.
            var casterId = this.GUID;
            var targetId = target.Model.Id;
            var amount = Model.DamageAmount;
            var type = Model.DamageType;
            // Computed locally before the RPC with no clamping, so it can be negative: Hp 30 and
            // amount 50 give -20.
            var remainingHealth = target.Model.Hp - amount;

            // PhotonTargets.All makes every client, the sender included, run
            // RPCCharacterApplyDamage; the argument order (target id, caster id, amount, type as
            // int, remaining health) must match the receiving method.
            _battleController.Network.photonView.RPC(
                "RPCCharacterApplyDamage", PhotonTargets.All,
                targetId, casterId, amount, (int) type, remainingHealth);
        }

        public override void Tick(double time, float deltaTime)
        {
        }
    }
}
