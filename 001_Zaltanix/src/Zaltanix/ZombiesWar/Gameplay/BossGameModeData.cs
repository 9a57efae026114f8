/*
 * Pairs the phase settings and spawn areas that set up a boss game mode.
 */
using static Zaltanix.ZombiesWar.Controllers.Battle.PhasesController;

namespace  Zaltanix.ZombiesWar.Gameplay
    {
    public struct BossGameModeData
        {
        public PhaseSettings[] Phases;
        public SpawnAreaData[] SpawnAreas;
        }
    }
