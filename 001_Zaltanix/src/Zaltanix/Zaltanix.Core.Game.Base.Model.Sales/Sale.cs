using zaltanix.corebase;

namespace Zaltanix.Core.Game.Base.Model.Sales
{
    public class Sale : ISale
    {
        public SaleDynamicModel Data { get; private set; }
        public InAppStaticModel InApp { get; set; }

        public string Price
        {
            get { return InApp.pseudoprice; }
        }

        public string InAppId
        {
            get { return Data.inapp_id; }
        }

        public virtual void AssociateWith(SaleDynamicModel data)
        {
            Data = data;
        }
    }
}
