namespace Zaltanix.Core.Game.Arenas
{
    /// <summary>
    /// An arena record of the arenas warehouse.
    /// </summary>
    public class Arena
    {
    }
}
