/*
 * Shared variable exposing an IFieldOfView to behavior tree tasks.
 */
using BehaviorDesigner.Runtime;
using Zaltanix.ZombiesWar.Gameplay.Sight;

namespace Zaltanix.ZombiesWar.Ai.Variables
{
    public class SharedFieldOfView : SharedVariable<IFieldOfView>
    {
    }
}
