using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay
{
    /// <summary>
    /// Anything in battle that has a faction, an integer id and a physics body.
    /// </summary>
    public interface IEntity : IFactionRelated, IInitializable
    {
        /// <summary>
        /// Global unique identifier of the entity.
        /// </summary>
        int GUID { get; set; }

        /// <summary>
        /// Unity rigidbody that gives the entity its physical presence.
        /// </summary>
        Rigidbody Body { get; }
    }
}
