namespace zaltanix.core.game.chat
{
    /// <summary>
    /// One message of the chat, made by the chat factory.
    /// </summary>
    public class ChatMessage
    {
    }
}
