/*
 * Moves straight to a target with a tween and applies the damage on arrival. Fire works out the
 * flight time from distance and Speed, aims at the middle of the target's collider height, and
 * calls the finish callback after the damage. Initialize must run first because it fetches the
 * Rigidbody that Fire moves.
 */
using System;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Gameplay.Attack.Projectiles
{
    [RequireComponent(typeof(Rigidbody))]
    public class BasicProjectile : MonoBehaviour, IProjectile, IFactionRelated
    {
        public Rigidbody Body { get; private set; }
        public bool IsInitialized { get; private set; }

        public float Speed;
        
        public Model.Factions.IFaction Faction { get; set; }

        public void Fire(IEntity source, CharacterGameplayController target, float damage, Model.Battle.EDamageType damageType, Action onFinishAction = null)
        {
            float distance = Vector3.Distance(target.View.Body.position, transform.position);
            // Example: 10 units at Speed 20 takes 0.5 s. The endpoint is fixed at this moment, so
            // a target that moves away still takes the damage when the tween ends.
            float duration = distance / Speed;
            Vector3 targetPosition = CalculateTargetPosition(target);

            Body.DOMove(targetPosition, duration)
                .OnComplete(() =>
                {
                    target.ApplyDamage(source, damage, damageType);
                    onFinishAction?.Invoke();
                });
        }

        private Vector3 CalculateTargetPosition(CharacterGameplayController target)
        {
            return target.View.Body.position + Vector3.up * target.Model.ColliderHeight / 2;
        }

        public void Tick(double time, float deltaTime)
        {
            
        }

        public void Initialize()
        {
            if (IsInitialized)
                return;

            Body = GetComponent<Rigidbody>();
            
            IsInitialized = true;
        }

        public void Dispose()
        {
            if (!IsInitialized)
                return;
            IsInitialized = false;
        }
    }
}
