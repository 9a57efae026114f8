/*
 * Shared variable exposing a SpawnHouseGameplayView to behavior tree tasks.
 */
using BehaviorDesigner.Runtime;
using Zaltanix.ZombiesWar.Gameplay;

namespace Zaltanix.ZombiesWar.Ai.Variables
{
    public class SharedSpawnHouseView : SharedVariable<SpawnHouseGameplayView>
    {
    }
}
