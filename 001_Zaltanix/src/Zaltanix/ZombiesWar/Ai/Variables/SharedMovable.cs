/*
 * Shared variable holding an IMovable; the implicit conversion wraps a Movable so it can be
 * assigned directly.
 */
using BehaviorDesigner.Runtime;
using Zaltanix.ZombiesWar.Gameplay.Movement;

namespace Zaltanix.ZombiesWar.Ai.Variables
{
    public class SharedMovable : SharedVariable<IMovable>
    {
        public static implicit operator SharedMovable(Movable value)
        {
            return new SharedMovable { Value = value };
        }
    }
}
