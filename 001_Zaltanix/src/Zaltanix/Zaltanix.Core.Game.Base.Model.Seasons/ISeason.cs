namespace Zaltanix.Core.Game.Base.Model.Seasons
{
    /// <summary>
    /// A season of play; its rewards are those whose ids carry its PrizesPrefix.
    /// </summary>
    public interface ISeason
    {
        string PrizesPrefix { get; }
        bool HasReward(ISeasonReward reward);
        void AddReward(ISeasonReward reward);
    }
}
