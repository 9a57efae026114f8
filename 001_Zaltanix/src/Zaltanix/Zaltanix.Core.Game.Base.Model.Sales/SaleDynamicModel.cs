namespace Zaltanix.Core.Game.Base.Model.Sales
{
    /// <summary>
    /// A sale offered to the player, as saved; inapp_id names the store entry it sells.
    /// </summary>
    public class SaleDynamicModel
    {
        public string id;
        public string inapp_id;
    }
}
