/*
 * Card kinds: character, spell, turret and vehicle.
 */
namespace Zaltanix.ZombiesWar.Model
{
    public enum ECardType
    {
        Character,

        Spell,

        Turret,

        Vehicle
    }
}
