/*
 * Applies damage of a given type from a source entity and returns a float.
 */
using Zaltanix.ZombiesWar.Model.Battle;

namespace Zaltanix.ZombiesWar.Gameplay.Health
{
    public interface IDamageable
    {
        float ApplyDamage(IEntity damagedby, float damage, EDamageType damageType);
    }
}
