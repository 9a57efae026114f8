/*
 * A Zenject factory creating season rewards through the container.
 */
using Zenject;

namespace Zaltanix.Core.Game.Base.Model.Seasons
{
    public class SeasonRewardFactory : Factory<ISeasonReward>
    {
    }
}
