/*
 * Task whose start only logs the injected IWarehouse<Building>. A null field appears as an empty
 * value, because string concatenation prints null that way.
 */
using zaltanix.buildings;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.taskmanager;
using UnityEngine;
using Zenject;

namespace Zaltanix.Tests.Warehouses
{
    public class TestChildBuildingWarehouseTask : Task
    {
        [Inject]
        private IWarehouse<Building> _childBuildingsWarehouse;

        protected override void DoStart() {
            Debug.Log("Warehouse found:" + _childBuildingsWarehouse);
        }
    }
}
