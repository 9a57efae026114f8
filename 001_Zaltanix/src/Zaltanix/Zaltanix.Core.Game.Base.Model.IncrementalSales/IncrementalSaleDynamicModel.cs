/*
 * Saved data of an incremental sale, holding only its id.
 */
namespace Zaltanix.Core.Game.Base.Model.IncrementalSales
{
    public class IncrementalSaleDynamicModel
    {
        public string id;
    }
}
