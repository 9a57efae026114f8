/*
 * Puts a modifier on each listed stat of a valid target and takes it off again in Remove. Both are
 * keyed by this component's instance ID, so modifiers from different appliers on the same stat
 * stay apart.
 */
using System;
using UnityEngine;
using Zenject;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Factions;

namespace Zaltanix.ZombiesWar.Gameplay.Effects
{
    /// <summary>
    /// Adds its stat modifiers to the allies and/or enemies of Faction while they are affected,
    /// and takes them off again on Remove. Amount scales every setting.
    /// </summary>
    public class StatsModifiersApplier : MonoBehaviour, IEffectApplier
    {
        [Serializable]
        public struct StatEffectSetting
        {
            public EStat Stat;
            public float FlatAmount;
            public float PercentageAmount;
        }

        public bool AffectAllies;
        public bool AffectEnemies;
        public StatEffectSetting[] Effects;

        public IFaction Faction { get; set; }
        public float Amount { get; set; } = 1f;

        private BattleController _battleController;

        /// <summary>
        /// The instance ID as a string names this applier as the source on every stat it touches.
        /// </summary>
        private string SourceId => GetInstanceID().ToString();

        [Inject]
        public void InjectDependencies(BattleController battleController)
        {
            _battleController = battleController;
        }

        public void Apply(CharacterGameplayController character)
        {
            if (Effects == null || !IsValidTarget(character)) return;

            foreach (var effect in Effects)
            {
                // Removing this source's earlier modifier first keeps repeated Apply calls from
                // piling up and lets a changed Amount take effect.
                character.Model.Stats[effect.Stat].RemoveModifier(SourceId);
                // Both parts scale by Amount: FlatAmount 10 and PercentageAmount 5 with Amount 2
                // add 20 flat and 10 percent.
                character.Model.Stats[effect.Stat].AddModifier(SourceId, effect.FlatAmount * Amount, effect.PercentageAmount * Amount);
            }
        }

        public void Remove(CharacterGameplayController character)
        {
            // Remove skips the faction check, so it clears the modifiers even when the target is
            // no longer valid.
            if (Effects == null || character == null || character.Model == null) return;

            foreach (var effect in Effects)
            {
                character.Model.Stats[effect.Stat].RemoveModifier(SourceId);
            }
        }

        public bool IsValidTarget(CharacterGameplayController character)
        {
            if (character.Model == null) return false;

            var factions = _battleController.Factions;
            // With both flags false, no character is ever affected.
            return (AffectAllies && factions.AreFriends(Faction, character.Model.Faction))
                || (AffectEnemies && factions.AreEnemies(Faction, character.Model.Faction));
        }
    }
}
