/*
 * Plain mutable state for one faction: its id, main vehicle controller, spawn area, camera, color
 * and remote flag.
 */
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Utils.Input;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Model.Factions
{
    public class Faction : IFaction
    {
        public Faction(int id)
        {
            Id = id;
            // EntitiesGUID starts at zero for each new faction.
            EntitiesGUID = 0;
        }

        public int Id { get; set; }
        public CharacterGameplayController MainVehicle { get; set; }
        public IMouseOnPlane SpawnArea { get; set; }
        public Camera Camera { get; set; }
        public Color Color { get; set; }
        public bool IsRemote { get; set; }
        public int EntitiesGUID { get; set; }
    }
}
