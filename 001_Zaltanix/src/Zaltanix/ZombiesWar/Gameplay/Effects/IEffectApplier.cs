/*
 * Effect that belongs to a faction and has a settable amount; it is applied to and removed from
 * characters, and IsValidTarget tests whether a character qualifies.
 */
using Zaltanix.ZombiesWar.Model.Factions;

namespace Zaltanix.ZombiesWar.Gameplay.Effects
{
    public interface IEffectApplier : IFactionRelated
    {
        float Amount { get; set; }

        void Apply(CharacterGameplayController character);

        void Remove(CharacterGameplayController character);

        bool IsValidTarget(CharacterGameplayController character);
    }
}
