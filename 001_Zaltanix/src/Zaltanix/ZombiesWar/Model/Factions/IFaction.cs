/*
 * Faction with a settable id, main vehicle controller, spawn area, camera, color, remote flag and
 * an integer EntitiesGUID.
 */
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Utils.Input;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Model.Factions
{
    public interface IFaction
    {
        int Id { get; set; }

        CharacterGameplayController MainVehicle { get; set; }

        IMouseOnPlane SpawnArea { get; set; }

        Camera Camera { get; set; }

        Color Color { get; set; }

        bool IsRemote { get; set; }

        int EntitiesGUID {get; set; }
    }
}
