/*
 * Stat identifiers, with None as the zero value. They cover health, damage, speeds, resistance per
 * damage type, ranges, attack type and horde count.
 */
namespace Zaltanix.ZombiesWar.Model
{
    public enum EStat
    {
        None,

        Health,

        Damage,

        AttackSpeed,

        MovementSpeed,

        MeleeResistance,

        RangedResistance,

        FireResistance,

        AttackRange,

        SightRange,

        AttackType,

        HordeCount
    }
}
