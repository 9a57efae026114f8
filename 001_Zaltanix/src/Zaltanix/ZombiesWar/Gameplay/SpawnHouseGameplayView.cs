/*
 * Gameplay view for a spawn house. It animates and voices deployment and unit spawning, and on
 * death it shows one explosion of a configured type and then hides itself.
 */
using Zaltanix.Core.Game.Audio;
using Zaltanix.ZombiesWar.Gameplay.Explosions;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Utils;
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay
{
    public class SpawnHouseGameplayView : CharacterGameplayView
    {
        [Header("Parameters")] [SerializeField]
        private Explosion.EType _onDeathExplosion;

        [SerializeField] private string _onSpawnUnitsSound;

        [Header("References")] [SerializeField]
        private Transform _spawnPoint;

        [SerializeField] private Animator _animator;

        public Vector3 SpawnPoint => _spawnPoint.position;
        public SpawnHouseGameplayView SpawnHouseView => this;

        /// <summary>
        /// The returned sequence fires the Deploy trigger and a random spawn sound at its start,
        /// then waits DeployDuration. A caller appending to it therefore continues after the deploy
        /// time.
        /// </summary>
        public override Sequence Deploy()
        {
            var sequence = DOTween.Sequence();

            sequence.AppendCallback(() =>
            {
                _animator.SetTrigger("Deploy");
                AudioSystem.Play(_spawnSounds.Random());
            });

            sequence.AppendInterval(DeployDuration);
            return sequence;
        }

        public void OnSpawnUnits()
        {
            _animator.SetTrigger("SpawnUnits");
            AudioSystem.Play(_onSpawnUnitsSound);
        }

        protected override void OnDeath()
        {
            // Radius is 1, damage is 0 and showGizmo is false. The house itself is passed as
            // source and its model's faction as faction, before the house object is deactivated.
            BattleController.Explosions.Show(_onDeathExplosion, transform.position, 1,
                this, 0, EDamageType.None, Model.Faction, false);
            gameObject.SetActive(false);
        }
    }
}
