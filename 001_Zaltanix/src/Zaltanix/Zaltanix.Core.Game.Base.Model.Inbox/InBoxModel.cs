namespace Zaltanix.Core.Game.Base.Model.Inbox
{
    /// <summary>
    /// A message in the player's inbox.
    /// </summary>
    public class InBoxModel
    {
        public string id;
    }
}
