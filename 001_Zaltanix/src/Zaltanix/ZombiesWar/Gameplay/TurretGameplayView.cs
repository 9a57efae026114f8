/*
 * Shows a configurable explosion at the turret's position when it dies, then hides its GameObject.
 */
using Zaltanix.ZombiesWar.Gameplay.Explosions;
using Zaltanix.ZombiesWar.Model.Battle;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay
{
    public class TurretGameplayView : CharacterGameplayView
    {
        [Header("Parameters")]
        [SerializeField] private Explosion.EType _onDeathExplosion;
        [SerializeField] private float _onDeathExplosionRadius;
        
        protected override void OnDeath()
        {
            // Passes an amount of 0, with the turret as the source and its model's faction.
            BattleController.Explosions.Show(_onDeathExplosion, transform.position, _onDeathExplosionRadius, this, 0, EDamageType.Fire, Model.Faction, false);
            gameObject.SetActive(false);
        }
    }
}
