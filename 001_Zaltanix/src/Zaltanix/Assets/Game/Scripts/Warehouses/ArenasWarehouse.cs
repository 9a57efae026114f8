/*
 * Warehouse of Arena models that adds no behaviour of its own.
 */
using Zaltanix.Core.Game.Arenas;
using zaltanix.corebase;

namespace Zaltanix.Assets.Game.Scripts.Warehouses
{
	public class ArenasWarehouse : DataWarehouse<Arena>
    {
		public ArenasWarehouse()
        {
		}
	}
}
