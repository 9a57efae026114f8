/*
 * A Zenject factory creating IIncrementalSale instances through the container.
 */
using Zenject;

namespace Zaltanix.Core.Game.Base.Model.IncrementalSales
{
    public class IncrementalSaleFactory : Factory<IIncrementalSale>
    {
    }
}
