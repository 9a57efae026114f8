namespace zaltanix.coreserver.friends
{
    /// <summary>
    /// A friend suggestion as the server keeps it in the player's dynamic model.
    /// </summary>
    public class SuggestedFriendsModel
    {
    }
}
