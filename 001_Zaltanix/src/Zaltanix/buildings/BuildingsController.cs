using System.Linq;
using Zaltanix.ZombieWar.Game.Model;
using Zenject;

namespace zaltanix.buildings
{
    /// <summary>
    /// The player's buildings' side of the resources: what they are worth in the premium one.
    /// </summary>
    public class BuildingsController
    {
        public readonly BuildingsResources resources;

        [Inject]
        public BuildingsController(ZombieWarGameStaticModel staticModel)
        {
            resources = new BuildingsResources(staticModel, staticModel.resources.Keys.ToArray());
        }
    }
}
