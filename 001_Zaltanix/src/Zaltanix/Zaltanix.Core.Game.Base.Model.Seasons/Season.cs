/*
 * Holds a season template and the rewards added to it. PrizesPrefix reads the template, so
 * AssociateWith must run before it is read.
 */
using System.Collections.Generic;

namespace Zaltanix.Core.Game.Base.Model.Seasons
{
    public class Season : ISeason
    {
        private readonly List<ISeasonReward> _rewards = new List<ISeasonReward>();

        public SeasonStaticModel Template { get; private set; }

        public string PrizesPrefix
        {
            get { return Template.prizes_prefix; }
        }

        public virtual void AssociateWith(SeasonStaticModel template)
        {
            Template = template;
        }

        public bool HasReward(ISeasonReward reward)
        {
            // Matching uses Equals, which is reference equality for SeasonReward.
            return _rewards.Contains(reward);
        }

        public void AddReward(ISeasonReward reward)
        {
            _rewards.Add(reward);
        }
    }
}
