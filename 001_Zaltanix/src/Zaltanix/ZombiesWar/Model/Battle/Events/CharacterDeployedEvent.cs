using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Gameplay;

namespace Zaltanix.ZombiesWar.Model.Battle.Events
{
    /// <summary>
    /// A unit entered the battle; HasConsumedResources is true when the local player paid water
    /// for it.
    /// </summary>
    public class CharacterDeployedEvent : IMessageBusEvent
    {
        public CharacterDeployedEvent(CharacterGameplayController character, bool hasConsumedResources)
        {
            Character = character;
            HasConsumedResources = hasConsumedResources;
        }

        public CharacterGameplayController Character { get; private set; }

        public bool HasConsumedResources { get; private set; }
    }
}
