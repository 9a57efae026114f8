using System;
using Zaltanix.Messaging;

namespace Zaltanix.Kernel
{
    /// <summary>
    /// The bus shared by the whole game, across scenes.
    /// </summary>
    public interface IMessageBusGlobalSubscriber : IMessageBus
    {
        void SubscribeToGlobalBus<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent;
    }
}
