namespace zaltanix.corebase
{
    /// <summary>
    /// The player's friends and suggested friends (FriendModel, SuggestedFriendsModel in the
    /// player's dynamic data), changed through the friend calls.
    /// </summary>
    public class FriendsSystem
    {
    }
}
