/*
 * Pooled explosion effect that turns its required Area component into a one-shot circular damage
 * zone, and adds particles, a sound and camera shake. Initialize fetches and initializes the Area
 * once. Explode then reconfigures that same Area on every use, re-initializes it and plays it,
 * passing the completion callback through. The owner calls Tick, which forwards to the Area, and
 * Dispose releases the Area.
 */
using System;
using Zaltanix.Core.Game.Audio;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay.Areas;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Utils;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Explosions
{
    [RequireComponent(typeof(Area))]
    public class Explosion : MonoBehaviour, IInitializable, IFactionRelated
    {
        public enum EType
        {
            Small,
            SmallWithSparks,
            Medium,
            Large,
            SmallWithWood,
            MediumWithSmoke
        }

        /// <summary>
        /// ExplosionsController uses Type to pick the pool this instance is returned to, so it must
        /// match the setting whose pool created it.
        /// </summary>
        [Header("Parameters")] public EType Type;
        public float Duration;
        public float CameraShake;

        [Header("References")] [SerializeField]
        private ParticleSystem _particles;

        [Header("Sound")] [SerializeField] private string[] _explosionSounds;

        private Area _area;

        private AudioSystem _audioSystem;
        private BattleController _battleController;

        /// <summary>
        /// Faction is stored on the Area, so it can only be used after Initialize has fetched
        /// _area.
        /// </summary>
        public IFaction Faction
        {
            get => _area.Faction;
            set => _area.Faction = value;
        }

        public bool IsInitialized { get; private set; }


        [Zenject.Inject]
        public void InjectDependencies(BattleController battleController, AudioSystem audioSystem)
        {
            _audioSystem = audioSystem;
            _battleController = battleController;
        }

        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            _area = GetComponent<Area>();
            _area.Initialize();

            IsInitialized = true;
        }

        /// <summary>
        /// Every Area setting is overwritten here, because a pooled instance keeps the values from
        /// its previous use.
        /// </summary>
        public void Explode(IEntity source, float damage, EDamageType damageType, float radius, bool showGizmo = true,
            Action onFinishAction = null)
        {
            _area.Owner = source;
            // An angle of 360 degrees makes the zone a full circle instead of a cone.
            _area.Angle = 360f;

            _area.DamageEffectApplier.Amount = damage;
            _area.DamageEffectApplier.DamageType = damageType;

            _area.HealEffectApplier.Amount = 0;

            _area.StatsEffectApplier.AffectAllies = false;
            _area.StatsEffectApplier.AffectEnemies = false;

            _area.Duration = Duration;
            _area.TicksPerSecond = 1;

            _area.IsOneShot = true;
            _area.Radius = radius;

            _area.Initialize();
            // onFinishAction is handed to Area.Play, which decides when to invoke it.
            _area.Play(onFinishAction);

            if (_particles != null)
            {
                _particles.Play(true);
            }

            _audioSystem.Play(_explosionSounds.Random());

            // The shake lasts half of Duration. With Duration 2 and CameraShake 0.5, the player's
            // camera shakes for 1 second with strength 0.5.
            _battleController.PlayerFaction.Camera.DOShakePosition(Duration * 0.5f, CameraShake);
        }

        public void Tick(double time, float deltaTime)
        {
            _area.Tick(time, deltaTime);
        }

        public void Dispose()
        {
            // Dispose before Initialize does nothing. Afterwards IsInitialized is cleared, so the
            // next Initialize fetches and initializes the Area again.
            if (!IsInitialized)
            {
                return;
            }

            if (_area != null)
            {
                _area.Dispose();
            }

            IsInitialized = false;
        }
    }
}
