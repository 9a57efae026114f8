/*
 * Damage categories: none, melee, ranged and fire.
 */
namespace Zaltanix.ZombiesWar.Model.Battle
{
    public enum EDamageType
    {
        None,

        Melee,

        Ranged,

        Fire
    }
}
