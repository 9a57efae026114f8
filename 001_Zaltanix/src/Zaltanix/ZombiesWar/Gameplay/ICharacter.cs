/*
 * Character entity that also listens for events. It exposes its attack performer and its movement
 * and path movement components. Its final objective entity and its health bar can be set.
 */
using Zaltanix.ZombiesWar.Gameplay.Attack;
using Zaltanix.ZombiesWar.Gameplay.Movement;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.Utils.Behaviours;

namespace Zaltanix.ZombiesWar.Gameplay
{
    public interface ICharacter : IEntity, IEventListener
    {
        IAttackPerformer AttackPerformer { get; }

        IMovable Movable { get; }

        IPathMovable PathMovable { get; }

        IEntity FinalObjective { get; set; }

        IHealthBar HealthBar { get; set; }
    }
}
