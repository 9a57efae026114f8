/*
 * Behavior Designer shared variable passing an IAttackPerformer between tasks.
 */
using BehaviorDesigner.Runtime;
using Zaltanix.ZombiesWar.Gameplay.Attack;

namespace Zaltanix.ZombiesWar.Ai.Variables
{
    public class SharedAttackPerformer : SharedVariable<IAttackPerformer>
    {
    }
}
