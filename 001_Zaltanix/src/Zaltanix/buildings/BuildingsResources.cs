using System.Linq;
using zaltanix.corebase;
using UnityEngine;

namespace zaltanix.buildings
{
    /// <summary>
    /// What the player's resources are worth in the premium resource, by the static data's
    /// premium_per_unit; a part of a premium unit is paid as a whole one.
    /// </summary>
    public class BuildingsResources
    {
        private readonly IGameStaticModel _staticModel;
        private readonly string[] _resourceIds;

        public BuildingsResources(IGameStaticModel staticModel, string[] resourceIds)
        {
            _staticModel = staticModel;
            _resourceIds = resourceIds;
        }

        public string GetPremiumId()
        {
            return _resourceIds.FirstOrDefault(id => _staticModel.GetResource(id).premium);
        }

        public int CalculateConversionToPremium(string resourceId, int amount)
        {
            return Mathf.CeilToInt(amount * _staticModel.GetResource(resourceId).premium_per_unit);
        }

        /// <summary>
        /// The least amount worth converting: at least what one premium unit buys, as that is what
        /// the smallest conversion costs anyway.
        /// </summary>
        public int CalculateMinConversionToPremiumAmount(string resourceId, int amount)
        {
            float perUnit = _staticModel.GetResource(resourceId).premium_per_unit;
            return perUnit > 0 ? Mathf.Max(amount, Mathf.FloorToInt(1 / perUnit)) : amount;
        }
    }
}
