using zaltanix.corebase;

namespace Zaltanix.Core.Game.Base.Model.Sales
{
    /// <summary>
    /// A sale offered to the player; InAppId names the store entry it sells, which the sales
    /// warehouse links as InApp. Price is the entry's price in dollars, shown when the store's
    /// own price is not known.
    /// </summary>
    public interface ISale
    {
        string InAppId { get; }
        InAppStaticModel InApp { get; set; }
        string Price { get; }
        void AssociateWith(SaleDynamicModel data);
    }
}
