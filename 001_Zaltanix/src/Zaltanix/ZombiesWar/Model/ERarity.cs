/*
 * Common to Legendary take the values 0 to 3; Premium is set to 99.
 */
namespace Zaltanix.ZombiesWar.Model
{
    public enum ERarity
    {
        Common,

        Rare,

        Epic,

        Legendary,

        Premium = 99
    }
}
