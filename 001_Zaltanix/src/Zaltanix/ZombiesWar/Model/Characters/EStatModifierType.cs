/*
 * A stat modifier is applied either as a flat value or as a percentage.
 */
namespace Zaltanix.ZombiesWar.Model.Characters
{
    public enum EStatModifierType
    {
        Flat,

        Percentage
    }
}
