using zaltanix.corebase;

namespace Zaltanix.Core.Game.Base.Model.Sales
{
    public class Sale : ISale
    {
        public SaleDynamicModel Data { get; private set; }
        public InAppStaticModel InApp { get; set; }

        public string InAppId
        {
            get { return Data.inapp_id; }
        }

        /// <summary>
        /// The store entry's price in dollars, shown while the store's own prices are not loaded.
        /// </summary>
        public string Price
        {
            get { return InApp.pseudoprice; }
        }

        public virtual void AssociateWith(SaleDynamicModel data)
        {
            Data = data;
        }
    }
}
