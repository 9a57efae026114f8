/*
 * A Zenject factory creating sales through the container as ISale.
 */
using Zenject;

namespace Zaltanix.Core.Game.Base.Model.Sales
{
    public class SaleFactory : Factory<ISale>
    {
    }
}
