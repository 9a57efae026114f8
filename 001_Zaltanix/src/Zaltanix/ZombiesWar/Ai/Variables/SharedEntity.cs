/*
 * Shared variable holding an IEntity, used as a task's current target.
 */
using BehaviorDesigner.Runtime;
using Zaltanix.ZombiesWar.Gameplay;

namespace Zaltanix.ZombiesWar.Ai.Variables
{
    public class SharedEntity : SharedVariable<IEntity>
    {
    }
}
