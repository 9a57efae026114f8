/*
 * Deals one hit of damage to an enemy character each time Apply is called. Nothing stays on the
 * target, so Remove has nothing to undo.
 */
using UnityEngine;
using Zenject;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Model.Factions;

namespace Zaltanix.ZombiesWar.Gameplay.Effects
{
    /// <summary>
    /// Deals Amount to enemies of Faction: flat, or as a percentage of the target's max health.
    /// </summary>
    public class DamageEffectApplier : MonoBehaviour, IEffectApplier
    {
        public enum EDamageMode
        {
            Flat,
            MaxHealthPercentage
        }

        public IEntity Owner { get; set; }
        public IFaction Faction { get; set; }
        public float Amount { get; set; }
        public EDamageType DamageType { get; set; }
        public EDamageMode Mode { get; set; }

        private BattleController _battleController;

        [Inject]
        public void InjectDependencies(BattleController battleController)
        {
            _battleController = battleController;
        }

        public void Apply(CharacterGameplayController character)
        {
            // A zero or negative Amount, or a target that is not an enemy, makes the call a no-op.
            if (Amount <= 0 || !IsValidTarget(character)) return;

            // In MaxHealthPercentage mode Amount is a percentage: MaxHp 200 with Amount 15 deals
            // 30, while Flat mode with Amount 15 deals 15.
            var amount = Mode == EDamageMode.MaxHealthPercentage ? character.Model.MaxHp * Amount / 100f : Amount;
            character.ApplyDamage(Owner, amount, DamageType);
        }

        public void Remove(CharacterGameplayController character)
        {
        }

        public bool IsValidTarget(CharacterGameplayController character)
        {
            // A character without a model is never a valid target.
            return character.Model != null && _battleController.Factions.AreEnemies(Faction, character.Model.Faction);
        }
    }
}
