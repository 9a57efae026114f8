namespace Zaltanix.Core.Game.Base.Model.Sales
{
    /// <summary>
    /// Sells the player's sales.
    /// </summary>
    public class SalesSystem : ISalesSystem
    {
    }
}
