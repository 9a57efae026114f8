using Zaltanix.Messaging;

namespace Zaltanix.Kernel
{
    /// <summary>
    /// Sent on the global bus once the player is logged in to the game server.
    /// </summary>
    public class LoginOkEvent : IMessageBusEvent
    {
    }
}
