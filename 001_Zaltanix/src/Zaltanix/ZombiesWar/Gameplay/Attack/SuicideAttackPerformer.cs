/*
 * An attack in which the owner leaps at its target and blows itself up. PerformAttack stores the
 * damage and sets the animation's OnStart event to JumpToTarget, and the jump tween ends in
 * Explode. Explode shows an area explosion with the owner's faction, broadcasts the owner's death
 * over Photon and hides the owner. The damage comes from the explosion, not from a direct hit on
 * the target.
 */
using System;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay.Explosions;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Gameplay.Attack
{
    public class SuicideAttackPerformer : MonoBehaviour, IAttackPerformer
    {
        public CharacterGameplayController Owner { get; set; }
        
        public CharacterGameplayController Target { get; set; }

        [Header("Parameters")]
        [SerializeField, Range(0f, 10f)] private float _explosionRadius;
        [SerializeField] private float _jumpDuration = .5f;
        [SerializeField] private Explosion.EType _explosionType;
        /// <summary>
        /// Distance added beyond the target along the jump direction; a negative value stops short
        /// of it.
        /// </summary>
        [SerializeField] private float _jumpTargetPointOffset;
        
        [Header("References")]
        [SerializeField] private AttackAnimationEvents _animationEvents;
        
        private float _damage;
        private BattleController _battleController;

        [Inject]
        public void InjectDependencies(BattleController battleController)
        {
            _battleController = battleController;
        }
        
        public void PerformAttack(CharacterGameplayController target, float damage)
        {
            if (target == null)
                return;

            Target = target;
            _damage = damage;

            _animationEvents.OnStart = JumpToTarget;
            
            Owner.View.Attack(target);
        }
        
        public void StopAttack()
        {
            Owner.View.StopAttack();
        }

        public void Explode(Vector3 point)
        {
            _battleController.Explosions.Show(
                _explosionType,
                point,
                _explosionRadius,
                Owner.View,
                _damage,
                Owner.Model.DamageType,
                Owner.Model.Faction,
                true);
            
            // Death goes out as an RPC to every client, with the owner's id in both id slots and
            // the network's NextSafeTime. The owner is then hidden locally.
            KillOwner();

            Owner.MakeInvisible();
        }
        
        private void JumpToTarget()
        {
            // Example: owner at the origin, target at (4, 0, 3) and offset 1 give direction (0.8,
            // 0, 0.6) and a landing point of (4.8, 0, 3.6).
            Vector3 targetPoint = Target.View.Body.position;
            Vector3 direction = (targetPoint - Owner.View.Body.position).normalized;
            Vector3 offset = direction * _jumpTargetPointOffset;
            
            targetPoint += offset;
            
            Owner.View.transform
                .DOMove(targetPoint, _jumpDuration)
                .OnComplete(() =>
                {
                    Explode(targetPoint);
                });
        }
        
        private void SimulateOwnerDeath()
        {
            _battleController.Network.photonView.RPC("RPCSimulateCharacterDeath", PhotonTargets.All, Owner.Model.Id, Owner.Model.Id, _battleController.Network.NextSafeTime);
        }
        
        private void KillOwner()
        {
            _battleController.Network.photonView.RPC("RPCCharacterDeath", PhotonTargets.All, Owner.Model.Id, Owner.Model.Id, _battleController.Network.NextSafeTime);
        }

        public void Tick(double time, float deltaTime)
        {
            
        }

        /// <summary>
        /// Only the stored damage is reset; Owner and Target keep their references.
        /// </summary>
        public void Dispose()
        {
            _damage = 0f;
        }
    }
}
