/*
 * Flies to a target along a straight line or an arc, then sets off an area explosion through the
 * BattleController's Explosions instead of hitting the target directly. Initialize caches the
 * Rigidbody and the child IColorable parts, and the Faction setter paints those parts with the
 * faction's colour. Fire plays a sound, builds a DOTween sequence for the flight, and explodes at
 * the landing point before calling the finish callback. Initialize has to run before Faction is
 * set or Fire is called.
 */
using System;
using Zaltanix.Core.Game.Audio;
using Zaltanix.ZombiesWar.Controllers;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay.Explosions;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Utils;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Utils.Behaviours.Color;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Gameplay.Attack.Projectiles
{
    [RequireComponent(typeof(Rigidbody))]
    public class ExplosiveProjectile : MonoBehaviour, IProjectile, IFactionRelated
    {
        /// <summary>
        /// Per-prefab flight tuning: Speed sets the flight time from distance, JumpPower is the
        /// jump power for Arc, and SpeedCurve is the easing of the move.
        /// </summary>
        [Serializable]
        private struct Settings
        {
            public ETrajectory Trajectory;
            public float Speed;
            public float JumpPower;
            public AnimationCurve SpeedCurve;
        }

        public enum ETrajectory
        {
            Linear,
            Arc
        }
        
        [Header("Parameters")]
        [SerializeField] private Explosion.EType _explosionType;
        [SerializeField] private float _explosionRadius = 1f;
        [SerializeField] private Settings _settings;
        
        [Header("Sound")]
        [SerializeField] private string[] _fireSounds;
        
        public Rigidbody Body { get; private set; }

        public bool IsInitialized { get; private set; }
        
        private IFaction _faction;
        
        public IFaction Faction
        {
            get => _faction;
            set
            {
                _faction = value;

                // This needs Initialize to have run, since _colorables is filled there. A null
                // faction fails on value.Color.
                foreach (IColorable colorable in _colorables)
                {
                    colorable.Paint(value.Color);
                }
            }
        }
        
        private IColorable[] _colorables;
        private AudioSystem _audioSystem;
        private BattleController _battleController;

        [Inject]
        public void InjectDependencies(BattleController battleController, AudioSystem audioSystem)
        {
            _battleController = battleController;
            _audioSystem = audioSystem;
        }
        
        public void Initialize()
        {
            if (IsInitialized)
                return;

            Body = GetComponent<Rigidbody>();
            // Includes inactive children, so parts hidden at this point are painted too.
            _colorables = GetComponentsInChildren<IColorable>(true);

            foreach (IColorable colorable in _colorables)
            {
                colorable.Initialize();
            }
            
            IsInitialized = true;
        }

        public void Dispose()
        {
            if (!IsInitialized)
                return;
            
            IsInitialized = false;
        }

        public void Fire(IEntity source, CharacterGameplayController target, float damage, EDamageType damageType, Action onFinishAction = null)
        {
            float distance = Vector3.Distance(target.View.Body.position, transform.position);
            // Example: 6 units at Speed 12 gives 0.5 s. For Arc, the same time covers the longer
            // curved path.
            float duration = distance / _settings.Speed;
            
            _audioSystem.Play(_fireSounds.Random());

            var sequence = DOTween.Sequence();
            // The flight starts after one frame's length, as read when Fire is called.
            sequence.AppendInterval(Time.deltaTime);
            
            // Any other trajectory value appends no movement, so the projectile explodes where it
            // is after the short wait.
            switch (_settings.Trajectory)
            {
                case ETrajectory.Linear:
                    sequence.Append(Body
                        .DOMove(target.View.Body.position, duration)
                        .SetEase(_settings.SpeedCurve));
                    break;
                case ETrajectory.Arc:
                    sequence.Append(transform
                        .DOJump(target.View.Body.position, _settings.JumpPower, 1, duration)
                        .SetEase(_settings.SpeedCurve));
                    break;
            }
            
            sequence.AppendCallback(() =>
            {
                Explode(source, damage, damageType);
                onFinishAction?.Invoke();
            });
            
            sequence.Play();
        }

        public void Explode(IEntity source, float damage, EDamageType damageType)
        {
            // Explodes at the projectile's own position, wherever the tween left it, using this
            // projectile's faction and the caller's source and damage.
            _battleController.Explosions.Show(
                _explosionType,
                transform.position,
                _explosionRadius,
                source,
                damage,
                damageType,
                Faction,
                true);
        }

        public void Tick(double time, float deltaTime)
        {
            
        }
    }
}
