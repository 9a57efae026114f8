/*
 * Sale data model with one extra string field, newField, which CustomSale reads.
 */
using Zaltanix.Core.Game.Base.Model.Sales;

namespace Zaltanix.Test.TestSales
{
    public class CustomSaleDynamicModel : SaleDynamicModel
    {
        public string newField;
    }
}
