/*
 * A season reward whose id any caller can set after creation.
 */
namespace Zaltanix.Core.Game.Base.Model.Seasons
{
    public class SeasonReward : ISeasonReward
    {
        public string Id { get; set; }
    }
}
