namespace Zaltanix.Messaging
{
    /// <summary>
    /// Marks a type as an event that can travel on a message bus.
    /// </summary>
    public interface IMessageBusEvent
    {
    }
}
