using Zaltanix.ZombiesWar.Model.Factions;

namespace Zaltanix.ZombiesWar.Gameplay
{
    /// <summary>
    /// Implemented by whatever belongs to a faction.
    /// </summary>
    public interface IFactionRelated
    {
        /// <summary>
        /// Describes to which faction the entity
        /// is related to.
        /// </summary>
        IFaction Faction { get; set; }
    }

}
