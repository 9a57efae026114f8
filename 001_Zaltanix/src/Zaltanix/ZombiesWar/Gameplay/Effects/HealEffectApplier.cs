/*
 * Heals an allied character by the flat Amount on each Apply, passing Owner as the source. No
 * state is left on the target, so Remove does nothing.
 */
using UnityEngine;
using Zenject;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Model.Factions;

namespace Zaltanix.ZombiesWar.Gameplay.Effects
{
    /// <summary>
    /// Heals Amount to allies of Faction.
    /// </summary>
    public class HealEffectApplier : MonoBehaviour, IEffectApplier
    {
        public IEntity Owner { get; set; }
        public IFaction Faction { get; set; }
        public float Amount { get; set; }

        private BattleController _battleController;

        [Inject]
        public void InjectDependencies(BattleController battleController)
        {
            _battleController = battleController;
        }

        public void Apply(CharacterGameplayController character)
        {
            // A zero or negative Amount, or a target that is not a friend, is skipped.
            if (Amount <= 0 || !IsValidTarget(character)) return;

            character.ApplyHeal(Owner, Amount);
        }

        public void Remove(CharacterGameplayController character)
        {
        }

        public bool IsValidTarget(CharacterGameplayController character)
        {
            // Targets without a model are rejected before the faction check.
            return character.Model != null && _battleController.Factions.AreFriends(Faction, character.Model.Faction);
        }
    }
}
