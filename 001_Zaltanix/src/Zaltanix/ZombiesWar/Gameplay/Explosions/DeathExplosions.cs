/*
 * Plays a scripted chain of explosions around a character when that character dies. Start
 * subscribes to the message bus's entity-death event and caches the sibling CharacterGameplayView.
 * Every subscribed instance receives each death event, so GenerateExplosions compares the dead
 * entity with this view's model, and only the matching instance runs Explode. Explode builds a
 * DOTween sequence whose callbacks ask the battle controller's explosions controller to show
 * pooled explosions. All of them have zero damage, no damage type, no source and no faction.
 */
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Model.Battle;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Gameplay.Explosions
{
    [RequireComponent(typeof(CharacterGameplayView))]
    public class DeathExplosions : MonoBehaviour
    {
        [Inject] private IMessageBus _messageBus;
        [Inject] private BattleController _battleController;
        private CharacterGameplayView _view;

        private void Start()
        {
            _messageBus.Subscribe<BattleController.EntityDiesEvent>(GenerateExplosions);

            _view = GetComponent<CharacterGameplayView>();
        }

        private void GenerateExplosions(IMessageBusEvent data)
        {
            // Entities are compared by reference. An event for any other character is ignored, so
            // each character with this component fires only for its own death.
            if (data is BattleController.EntityDiesEvent event2 && event2.Entity == _view.Model)
            {
                Explode();
            }
        }

        [ContextMenu("Explosions")]
        private void Explode()
        {
            // Callbacks fire at 0.4, 0.6, 1.1, 1.25, 1.35, 1.5, 1.9, 2.0, 2.8 and 3.0 seconds
            // after Play and show 16 explosions in total. Changing one AppendInterval shifts every
            // later burst by the same amount.
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(0.4f);
            // Each callback reads transform.position when it runs, not when the sequence is built,
            // so the bursts follow the object if it moves during the three seconds.
            sequence.AppendCallback(() =>
            {
                // Show takes type, position, radius, source, damage, damage type and faction in
                // that order, so the 4 here is the blast radius.
                _battleController.Explosions.Show(Explosion.EType.Large, transform.position, 4, null, 0,
                    EDamageType.None, null);
                _battleController.Explosions.Show(Explosion.EType.MediumWithSmoke,
                    transform.position + new Vector3(2.5f, 0, 6), 2, null, 0, EDamageType.None, null);
                _battleController.Explosions.Show(Explosion.EType.SmallWithWood,
                    transform.position + new Vector3(3, 0, 1), 2, null, 0, EDamageType.None, null);
            });

            sequence.AppendInterval(0.2f);
            sequence.AppendCallback(() =>
            {
                _battleController.Explosions.Show(Explosion.EType.MediumWithSmoke,
                    transform.position - new Vector3(2, 0, 6), 3, null, 0, EDamageType.None, null);
            });

            sequence.AppendInterval(0.5f);
            sequence.AppendCallback(() =>
            {
                _battleController.Explosions.Show(Explosion.EType.MediumWithSmoke,
                    transform.position - new Vector3(1, 0, 6), 2, null, 0, EDamageType.None, null);
                _battleController.Explosions.Show(Explosion.EType.Medium, transform.position - new Vector3(5, 0, 0), 2,
                    null, 0, EDamageType.None, null);
            });

            sequence.AppendInterval(0.15f);
            sequence.AppendCallback(() =>
            {
                _battleController.Explosions.Show(Explosion.EType.MediumWithSmoke,
                    transform.position + new Vector3(1, 0, 3.5f), 3, null, 0, EDamageType.None, null);
            });

            sequence.AppendInterval(0.1f);
            sequence.AppendCallback(() =>
            {
                _battleController.Explosions.Show(Explosion.EType.SmallWithWood,
                    transform.position - new Vector3(2, 0, 3.5f), 2, null, 0, EDamageType.None, null);
            });

            sequence.AppendInterval(0.15f);
            sequence.AppendCallback(() =>
            {
                // Subtracting a vector with a negative x moves the point the other way. From a
                // position of (10, 0, 10) this lands at (12, 0, 6.5).
                _battleController.Explosions.Show(Explosion.EType.MediumWithSmoke,
                    transform.position - new Vector3(-2, 0, 3.5f), 3, null, 0, EDamageType.None, null);
            });

            sequence.AppendInterval(0.4f);
            sequence.AppendCallback(() =>
            {
                // The large centre blast returns here at about 1.9 s and again at 2.8 s with
                // radius 3, which gives the chain its later peaks.
                _battleController.Explosions.Show(Explosion.EType.Large, transform.position, 4, null, 0,
                    EDamageType.None, null);

                _battleController.Explosions.Show(Explosion.EType.MediumWithSmoke,
                    transform.position - new Vector3(3, 0, 8), 2, null, 0, EDamageType.None, null);

                _battleController.Explosions.Show(Explosion.EType.MediumWithSmoke,
                    transform.position + new Vector3(2, 0, 6), 2, null, 0, EDamageType.None, null);
            });

            sequence.AppendInterval(0.1f);
            sequence.AppendCallback(() =>
            {
                _battleController.Explosions.Show(Explosion.EType.Medium, transform.position + new Vector3(3, 0, 6), 2,
                    null, 0, EDamageType.None, null);
            });

            sequence.AppendInterval(0.8f);
            sequence.AppendCallback(() =>
            {
                _battleController.Explosions.Show(Explosion.EType.Large, transform.position, 3, null, 0,
                    EDamageType.None, null);

                _battleController.Explosions.Show(Explosion.EType.MediumWithSmoke,
                    transform.position - new Vector3(2, 0, 6.2f), 2, null, 0, EDamageType.None, null);
            });

            sequence.AppendInterval(0.2f);
            sequence.AppendCallback(() =>
            {
                _battleController.Explosions.Show(Explosion.EType.MediumWithSmoke,
                    transform.position + new Vector3(3, 0, 6), 3, null, 0, EDamageType.None, null);
            });

            // Play starts the timeline. No reference to the sequence is kept, so this class cannot
            // stop it once it has started.
            sequence.Play();
        }
    }
}
