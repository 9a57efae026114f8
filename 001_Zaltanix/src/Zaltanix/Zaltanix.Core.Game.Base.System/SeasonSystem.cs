namespace Zaltanix.Core.Game.Base.System
{
    /// <summary>
    /// The seasons system the season installers bind; its seasons and rewards live in their
    /// warehouses.
    /// </summary>
    public class SeasonSystem
    {
    }
}
