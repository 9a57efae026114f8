/*
 * Applies a heal amount from a source entity and returns a float.
 */
namespace Zaltanix.ZombiesWar.Gameplay.Health
{
    public interface IHealable
    {
        float ApplyHeal(IEntity source, float amount);
    }

}
