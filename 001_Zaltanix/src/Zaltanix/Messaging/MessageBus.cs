/*
 * Keeps one handler list per event type: Subscribe files a handler under typeof(T), Notify calls
 * that list, and UnSubscribe takes a handler out. The global bus uses the same table.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Kernel;

namespace Zaltanix.Messaging
{
    /// <summary>
    /// Hands each notified event to the handlers subscribed to its exact type, in subscription
    /// order.
    /// </summary>
    public class MessageBus : IMessageBusGlobalSubscriber
    {
        private readonly Dictionary<Type, List<Action<IMessageBusEvent>>> _handlers = new Dictionary<Type, List<Action<IMessageBusEvent>>>();

        public void Notify<T>(T messageBusEvent) where T : IMessageBusEvent
        {
            List<Action<IMessageBusEvent>> handlers;

            // Lookup is by typeof(T), the static type at the call site: a LoginOkEvent notified
            // through a variable typed IMessageBusEvent reaches only handlers subscribed under
            // IMessageBusEvent.
            if (!_handlers.TryGetValue(typeof(T), out handlers)) return;

            // A copy, so handlers may unsubscribe or subscribe while the event is handed out.
            foreach (Action<IMessageBusEvent> handler in handlers.ToArray())
            {
                handler(messageBusEvent);
            }
        }

        public void Subscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent
        {
            List<Action<IMessageBusEvent>> handlers;

            if (!_handlers.TryGetValue(typeof(T), out handlers))
            {
                handlers = new List<Action<IMessageBusEvent>>();
                _handlers.Add(typeof(T), handlers);
            }

            // Duplicates are kept, so a handler subscribed twice runs twice for each event.
            handlers.Add(handler);
        }

        public void UnSubscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent
        {
            List<Action<IMessageBusEvent>> handlers;

            if (_handlers.TryGetValue(typeof(T), out handlers))
            {
                // Removes only the first matching delegate, and an emptied list stays in the
                // table.
                handlers.Remove(handler);
            }
        }

        public void SubscribeToGlobalBus<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent
        {
            // Goes into the same table as Subscribe, so UnSubscribe also undoes a global
            // subscription.
            Subscribe<T>(handler);
        }
    }
}
