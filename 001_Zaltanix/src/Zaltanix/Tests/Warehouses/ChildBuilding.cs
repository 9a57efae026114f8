/*
 * Building subclass with one extra public string, child_name.
 */
using zaltanix.buildings;

namespace Zaltanix.Tests.Warehouses
{
    public class ChildBuilding : Building
    {
        public string child_name;
    }
}
