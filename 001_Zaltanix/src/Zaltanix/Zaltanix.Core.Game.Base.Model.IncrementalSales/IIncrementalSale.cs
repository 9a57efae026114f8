/*
 * Marker interface for incremental sales; it declares no members.
 */
namespace Zaltanix.Core.Game.Base.Model.IncrementalSales
{
    public interface IIncrementalSale
    {
    }
}
