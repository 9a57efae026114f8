/*
 * An incremental sale record with no state or behaviour of its own.
 */
namespace Zaltanix.Core.Game.Base.Model.IncrementalSales
{
    public class IncrementalSale : IIncrementalSale
    {
    }
}
