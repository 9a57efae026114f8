/*
 * Warehouse of season rewards. ResolveReferences links nothing and reports every reward as
 * resolved.
 */
using UnityEngine;
using zaltanix;
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Model.Seasons;

namespace Zaltanix.Game.Scripts.Warehouses
{
    public class SeasonRewardsWarehouse : DataWarehouse<ISeasonReward>
    {
        protected override bool ResolveReferences(ISeasonReward model)
        {
            return true;
        }
    }
}
