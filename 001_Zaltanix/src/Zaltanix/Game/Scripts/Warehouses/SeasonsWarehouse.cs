/*
 * Gives each season the rewards whose Id contains its PrizesPrefix. It scans every reward in the
 * injected reward warehouse, adds those the season does not already hold, and always reports
 * success.
 */
using UnityEngine;
using zaltanix;
using zaltanix.corebase;
using System;
using Zaltanix.Core.Game.Base.Model.Seasons;
using Zaltanix.Frameworks.MVC;
using Zaltanix.Core.Game.Base.Warehouses;
using Zenject;

namespace Zaltanix.Game.Scripts.Warehouses
{
    public class SeasonsWarehouse : DataWarehouse<ISeason>
    {
        [Inject] private IWarehouse<ISeasonReward> _seasonsWarehouse;


        protected override bool ResolveReferences(ISeason model)
        {
            foreach (ISeasonReward reward in _seasonsWarehouse)
            {
                // Contains matches anywhere in the id, not only at the start, so a prefix s1 would
                // also match an id s10_gold.
                if (!reward.Id.Contains(model.PrizesPrefix))
                {
                    continue;
                }

                // This check keeps a repeated resolve from adding the same reward twice.
                if (model.HasReward(reward))
                {
                    continue;
                }
                
                model.AddReward(reward);
            }
            
            return true;
        }
    }
}
