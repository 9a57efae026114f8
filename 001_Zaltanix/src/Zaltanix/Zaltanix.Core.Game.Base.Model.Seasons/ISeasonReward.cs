/*
 * A season reward, identified only by its id.
 */
namespace Zaltanix.Core.Game.Base.Model.Seasons
{
    public interface ISeasonReward
    {
        string Id { get; }
    }
}
