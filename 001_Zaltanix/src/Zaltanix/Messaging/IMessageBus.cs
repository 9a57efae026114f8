/*
 * A publish and subscribe contract: handlers are keyed by event type and receive the event as
 * IMessageBusEvent.
 */
using System;

namespace Zaltanix.Messaging
{
    public interface IMessageBus
    {
        void Notify<T>(T messageBusEvent) where T : IMessageBusEvent;

        void Subscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent;

        void UnSubscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent;
    }
}
