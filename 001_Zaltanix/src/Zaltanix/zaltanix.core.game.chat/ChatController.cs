namespace zaltanix.core.game.chat
{
    /// <summary>
    /// The game's chat; players of one chatRegion share it.
    /// </summary>
    public class ChatController
    {
        public string chatRegion;
    }
}
