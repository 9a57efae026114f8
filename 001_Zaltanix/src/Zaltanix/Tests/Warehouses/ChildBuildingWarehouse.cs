/*
 * Warehouse of ChildBuilding that accepts Building arguments and casts each to ChildBuilding
 * before passing it to the base class. Reference resolution for a ChildBuilding always reports
 * success.
 */
using zaltanix.buildings;
using zaltanix.corebase;

namespace Zaltanix.Tests.Warehouses
{
    public class ChildBuildingWarehouse : DataWarehouse<ChildBuilding>
    {
        public void Register(string id, Building model)
        {
            // The as cast gives null for any Building that is not a ChildBuilding, so the base
            // then receives null for that id.
            base.Register(id, model as ChildBuilding);
        }

        public void RegisterAndResolve(string id, Building model)
        {
            base.RegisterAndResolve(id, model as ChildBuilding);
        }

        public bool ResolveReferences(Building model)
        {
            return base.ResolveReferences(model as ChildBuilding);
        }

        /// <summary>
        /// Always returns true and checks nothing.
        /// </summary>
        protected override bool ResolveReferences(ChildBuilding model)
        {
            return true;
        }
    }
}
