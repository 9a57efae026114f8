/*
 * Manages pooled SpawnArea objects for a battle: Initialize sets up the pool and the tracked
 * collection, and Create takes an object from the pool, sets its position and its min/max level,
 * amount, cooldown and radius ranges, and tracks it. Tick forwards network time to every tracked
 * area. Remove returns an area to the pool, and Pause and Resume act on an area directly or on the
 * first one found by character type.
 */
using System;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay.Spawn;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Utils.Data;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Controllers.Battle
{
    public class SpawnAreasController : MonoBehaviour, ITickable, IInitializable, IDisposable, Zenject.IInitializable
    {
        [SerializeField]
        private ObjectPool _pool;

        private FixedArray<SpawnArea> _spawnedEntities;

        #region IInitializable

        public bool IsInitialized { get; private set; }

        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            // Recreated on each initialization, so after Dispose a new Initialize starts with an
            // empty collection.
            _spawnedEntities = new FixedArray<SpawnArea>(12, false);
            _pool.Initialize();

            IsInitialized = true;
        }

        #endregion

        #region ITickable

        public void Tick(double networkTime, float deltaTime)
        {
            foreach (SpawnArea spawnArea in _spawnedEntities)
            {
                // Null entries in the collection are skipped.
                if (spawnArea == null)
                {
                    continue;
                }

                spawnArea.Tick(networkTime, deltaTime);
            }
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            if (!IsInitialized)
            {
                return;
            }

            // Clears IsInitialized afterwards, so the controller can be initialized again.
            _pool.Dispose();
            _spawnedEntities.Clear();

            IsInitialized = false;
        }

        #endregion

        public SpawnArea Create(Vector3 position, string characterType, int minLevel, int maxLevel, int minAmount, int maxAmount, float minCooldown, float maxCooldown, float minRadius, float maxRadius)
        {
            GameObject objectResult = _pool.Provide();

            // Returns null when the pool provides nothing or when the provided object has no
            // SpawnArea component.
            if (objectResult == null)
            {
                return null;
            }

            var spawnArea = objectResult.GetComponent<SpawnArea>();

            if (spawnArea == null)
            {
                return null;
            }

            spawnArea.transform.position = position;
            spawnArea.CharacterType = characterType;
            spawnArea.LevelRange.Min = minLevel;
            spawnArea.LevelRange.Max = maxLevel;
            spawnArea.AmountRange.Min = minAmount;
            spawnArea.AmountRange.Max = maxAmount;
            spawnArea.Cooldown.Min = minCooldown;
            spawnArea.Cooldown.Max = maxCooldown;
            spawnArea.Radius.Min = minRadius;
            spawnArea.Radius.Max = maxRadius;

            // Only areas added here are ticked, found or removable.
            _spawnedEntities.Add(spawnArea);
            return spawnArea;
        }

        public SpawnArea Create(SpawnAreaData data, Vector3 position)
        {
            return Create(position, data.CharacterType, data.MinLevel, data.MaxLevel, data.MinAmount, data.MaxAmount, data.MinCooldown, data.MaxCooldown, data.MinRadius, data.MaxRadius);
        }

        public bool Remove(SpawnArea spawnArea)
        {
            // Untracked areas are refused before anything is freed, so the pool only gets back
            // objects this controller handed out.
            if (!_spawnedEntities.Contains(spawnArea))
            {
                return false;
            }

            _pool.Free(spawnArea.gameObject);
            return _spawnedEntities.Remove(spawnArea, true);
        }

        public void Pause(string characterType)
        {
            // Only the first area with this character type is affected; a missing type does
            // nothing.
            SpawnArea spawnArea = Find(characterType);
            if (spawnArea != null)
            {
                Pause(spawnArea);
            }
        }

        public void Pause(SpawnArea spawnArea)
        {
            spawnArea.Pause();
        }

        public void Resume(string characterType)
        {
            SpawnArea spawnArea = Find(characterType);
            if (spawnArea != null)
            {
                Resume(spawnArea);
            }
        }

        public void Resume(SpawnArea spawnArea)
        {
            spawnArea.Resume();
        }

        public SpawnArea Find(string characterType)
        {
            // Linear search in collection order; returns null when no area has the type.
            foreach (SpawnArea spawnArea in _spawnedEntities)
            {
                if (spawnArea.CharacterType != characterType)
                {
                    continue;
                }

                return spawnArea;
            }

            return null;
        }
    }
}
