/*
 * Shows floating damage and heal numbers above characters using two object pools. Each number
 * taken from a pool is initialized with the player faction's camera and played at the target's
 * body position, and it is freed back to the pool it came from by a callback passed to Play.
 * Initialize and Dispose set up and release both pools, guarded by IsInitialized.
 */
using System;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay.VisualEffects;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombieWar.Settings;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using UnityEngine;
using ZenjectInject = Zenject.InjectAttribute;

namespace Zaltanix.ZombiesWar.Controllers.Battle
{
    public class VisualEffectsController : MonoBehaviour, IInitializable, IDisposable, Zenject.IInitializable
    {
        [Header("References")]
        [SerializeField]
        private ObjectPool _damageNumbersPool;
        [SerializeField]
        private ObjectPool _healNumberPool;

        private BattleController _battleController;
        private ZombieWarGameSettings _settings;

        public bool IsInitialized { get; private set; }

        #region IInitializable

        [ZenjectInject]
        public void InjectDependencies(BattleController battleController, zaltanix.corebase.GameSettings settings)
        {
            _battleController = battleController;
            // The as cast leaves _settings null when the injected settings are of another type.
            _settings = settings as ZombieWarGameSettings;
        }

        #endregion

        public void ShowDamageNumber(CharacterGameplayController target, float finalDamage, EDamageType damageType)
        {
            NumberVisualEffect number = _damageNumbersPool.Provide<NumberVisualEffect>();

            // An empty or failing pool means no number is shown and nothing else happens.
            if (number == null)
            {
                return;
            }

            // The label is the enum member's name, such as "Ranged" for EDamageType.Ranged.
            string description = damageType.ToString();

            number.Initialize(_battleController.PlayerFaction.Camera);
            // The callback captures this number and its pool, so each effect returns itself to the
            // pool it came from.
            number.Play(target.View.Body.position, finalDamage, damageType, description, () =>
            {
                _damageNumbersPool.Free(number.gameObject);
            });
        }

        public void ShowHealNumber(CharacterGameplayController target, float finalHeal)
        {
            NumberVisualEffect number = _healNumberPool.Provide<NumberVisualEffect>();

            if (number == null)
            {
                return;
            }

            var description = "Heal";

            number.Initialize(_battleController.PlayerFaction.Camera);
            number.Play(target.View.Body.position, finalHeal, EDamageType.Ranged, description, () =>
            {
                _healNumberPool.Free(number.gameObject);
            });
        }

        public void ShowFuelReward(Vector3 originPosition, float amount)
        {
        }

        #region Initialization

        public void Initialize()
        {
            // Guarded so the pools are initialized once until Dispose resets the flag.
            if (IsInitialized)
            {
                return;
            }

            _damageNumbersPool.Initialize();
            _healNumberPool.Initialize();

            IsInitialized = true;
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            if (!IsInitialized)
            {
                return;
            }

            _damageNumbersPool.Dispose();
            _healNumberPool.Dispose();

            IsInitialized = false;
        }

        #endregion
    }
}
