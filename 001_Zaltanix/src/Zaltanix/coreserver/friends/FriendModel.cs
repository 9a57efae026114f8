namespace zaltanix.coreserver.friends
{
    /// <summary>
    /// A friend as the server keeps it in the player's dynamic model.
    /// </summary>
    public class FriendModel
    {
    }
}
