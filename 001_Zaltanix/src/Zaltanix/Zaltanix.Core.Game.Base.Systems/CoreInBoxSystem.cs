namespace Zaltanix.Core.Game.Base.Systems
{
    /// <summary>
    /// The player's inbox, whose messages (InBoxModel) come in the player's dynamic data.
    /// </summary>
    public class CoreInBoxSystem
    {
    }
}
