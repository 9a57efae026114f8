using Zaltanix.Messaging;

namespace zaltanix.chests
{
    /// <summary>
    /// Sent when a chest changes: it starts unlocking or is opened.
    /// </summary>
    public struct ChestEvent : IMessageBusEvent
    {
    }
}
