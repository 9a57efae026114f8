using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Ui.Spells;

namespace Zaltanix.ZombiesWar.Model.Battle.Events
{
    /// <summary>
    /// A spell was cast; HasConsumedResources is true when the local player paid water for it.
    /// </summary>
    public class SpellCastedEvent : IMessageBusEvent
    {
        public SpellCastedEvent(SpellGameplayController spell, bool hasConsumedResources)
        {
            Spell = spell;
            HasConsumedResources = hasConsumedResources;
        }

        public SpellGameplayController Spell { get; private set; }

        public bool HasConsumedResources { get; private set; }
    }
}
