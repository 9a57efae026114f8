/*
 * SeasonStaticModel subclass that adds no members of its own.
 */
using Zaltanix.Core.Game.Base.Model.Seasons;

namespace Zaltanix.Tests.Seasons
{ 
    public class CustomSeasonStaticModel : SeasonStaticModel
    {
    }
}
