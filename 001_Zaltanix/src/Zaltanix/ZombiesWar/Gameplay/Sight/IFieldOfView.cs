/*
 * Sight area with a settable radius that exposes an array of entities.
 */
namespace Zaltanix.ZombiesWar.Gameplay.Sight
{
    public interface IFieldOfView
    {
        float Radius { get; set; }

        IEntity[] Entities { get; }
    }
}
