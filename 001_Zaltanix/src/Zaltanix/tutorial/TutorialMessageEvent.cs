/*
 * Bus message carrying one MESSAGE_EVENTS value, fixed when the event is built.
 */
using Zaltanix.Messaging;

namespace zaltanix.tutorial
{
    public class TutorialMessageEvent : IMessageBusEvent
    {
        public MESSAGE_EVENTS messageEvent;

        public TutorialMessageEvent(MESSAGE_EVENTS messageEvent)
        {
            this.messageEvent = messageEvent;
        }
    }
}
