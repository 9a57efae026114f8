using zaltanix.corebase;

namespace Zaltanix.Core.Game.Base.Model.Sales
{
    /// <summary>
    /// A sale offered to the player; InAppId names the store entry it sells, which the sales
    /// warehouse links as InApp.
    /// </summary>
    public interface ISale
    {
        string InAppId { get; }
        InAppStaticModel InApp { get; set; }
        string Price { get; }
        void AssociateWith(SaleDynamicModel data);
    }
}
