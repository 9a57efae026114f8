/*
 * Exposes a message bus that is supplied through InjectDependencies.
 */
using Zaltanix.Messaging;

namespace Zaltanix.ZombiesWar.Utils.Behaviours
{
    public interface IEventNotifier
    {
        IMessageBus MessageBus { get; }

        void InjectDependencies(IMessageBus messageBus);
    }
}
