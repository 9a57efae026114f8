/*
 * Anything that exposes a rarity tier.
 */
using Zaltanix.ZombiesWar.Model;

namespace Zaltanix.ZombiesWar.Utils.Behaviours
{
    public interface IRarityRelated
    {
        ERarity Rarity { get; }
    }

}
