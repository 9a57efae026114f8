using Zaltanix.Messaging;

namespace zaltanix.corebase
{
    /// <summary>
    /// Sent on the global bus when the local data could not be kept in step with the server.
    /// </summary>
    public class SyncErrorEvent : IMessageBusEvent
    {
    }
}
