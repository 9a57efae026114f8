/*
 * Spawns explosions by type from object pools and returns each one to its pool when it finishes.
 * Show looks up the pool for the requested type, positions and initializes the instance, sets its
 * faction, and explodes it. The callback it passes frees the instance and drops it from the active
 * list. Tick drives every active explosion, and Dispose hands any still-active ones back to their
 * pools.
 */
using System;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Utils.Data;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Explosions
{
    public class ExplosionsController : MonoBehaviour, IInitializable
    {
        /// <summary>
        /// Maps one explosion type to the pool that provides it. When several entries share a type,
        /// the first one in _settings wins.
        /// </summary>
        [Serializable]
        private struct ExplosionSetting
        {
            public Explosion.EType Type;
            public ObjectPool Pool;
        }

        [SerializeField] private ExplosionSetting _defaultExplosion;
        [SerializeField] private ExplosionSetting[] _settings;

        private FixedArray<Explosion> _explosions;
        public bool IsInitialized { get; private set; }

        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            // The active list is created only here, so Show, Tick and Dispose need Initialize to
            // have run first.
            _explosions = new FixedArray<Explosion>(12, false);

            IsInitialized = true;
        }

        public void Show(Explosion.EType type, Vector3 point, float radius, IEntity source, float damage,
            EDamageType damageType, IFaction faction, bool showGizmo = true)
        {
            var setting = FindSetting(type);
            // If the pool yields no instance, the request is dropped silently and nothing is
            // shown.
            var explosion = setting.Pool.Provide<Explosion>();

            if (explosion == null)
            {
                return;
            }

            explosion.transform.position = point;

            // Initialize must come before setting Faction, because Faction reads the Area that
            // Initialize fetches. For a reused instance the call returns at once.
            explosion.Initialize();

            explosion.Faction = faction;

            // The callback captures this instance, so when its Area finishes, the instance goes
            // back to the pool chosen by explosion.Type.
            explosion.Explode(source, damage, damageType, radius, showGizmo, () => { RemoveExplosion(explosion); });
            _explosions.Add(explosion);
        }

        private void RemoveExplosion(Explosion explosion)
        {
            FreeExplosion(explosion);

            _explosions.Remove(explosion, true);
        }

        private void FreeExplosion(Explosion explosion)
        {
            // The pool is found again from the instance's own Type field. A Type with no entry in
            // _settings resolves to the default pool.
            var setting = FindSetting(explosion.Type);

            setting.Pool.Free(explosion.gameObject);
        }

        private ExplosionSetting FindSetting(Explosion.EType type)
        {
            foreach (var setting in _settings)
            {
                if (setting.Type == type)
                {
                    return setting;
                }
            }

            return _defaultExplosion;
        }

        public void Tick(double time, float deltaTime)
        {
            // Entries may be null, so each one is checked before it is ticked.
            foreach (var explosion in _explosions)
            {
                if (explosion == null)
                {
                    continue;
                }

                explosion.Tick(time, deltaTime);
            }
        }

        public void Dispose()
        {
            if (!IsInitialized)
            {
                return;
            }

            foreach (var explosion in _explosions)
            {
                if (explosion == null)
                {
                    continue;
                }

                FreeExplosion(explosion);
            }

            _explosions.Clear();

            IsInitialized = false;
        }
    }
}
