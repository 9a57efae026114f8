/*
 * Sale that copies the extra newField from its data model when associated.
 */
using Zaltanix.Core.Game.Base.Model.Sales;
using Newtonsoft.Json;
using UnityEngine;

namespace Zaltanix.Test.TestSales
{
    public class CustomSale : Sale
    {
        public string newField;

        public override void AssociateWith(SaleDynamicModel data) {
            // The base association runs first, so the inherited fields are set before the extra
            // one.
            base.AssociateWith(data);
            // The data passed in must be a CustomSaleDynamicModel. For any other type the cast
            // yields null and reading newField throws.
            var model = data as CustomSaleDynamicModel;
            newField = model.newField;
        }
    }
}
