/*
 * Pairs the spawn areas and phase settings that set up a horde game mode.
 */
using static Zaltanix.ZombiesWar.Controllers.Battle.PhasesController;

namespace  Zaltanix.ZombiesWar.Gameplay
    {
    public struct HordeGameModeData
        {
        public SpawnAreaData[] SpawnAreas;
        public PhaseSettings[] Phases;
        }
    }
