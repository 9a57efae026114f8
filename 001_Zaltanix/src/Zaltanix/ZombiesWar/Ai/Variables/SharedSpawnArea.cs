/*
 * Shared variable exposing a SpawnArea to behavior tree tasks.
 */
using BehaviorDesigner.Runtime;
using Zaltanix.ZombiesWar.Gameplay.Spawn;

namespace Zaltanix.ZombiesWar.Ai.Variables
{
    public class SharedSpawnArea : SharedVariable<SpawnArea>
    {
    }
}
