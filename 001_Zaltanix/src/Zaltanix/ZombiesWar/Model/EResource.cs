/*
 * Resource kinds: water, fuel, gems and gold.
 */
namespace Zaltanix.ZombiesWar.Model
{
    public enum EResource
    {
        Water,

        Fuel,

        Gems,

        Gold
    }
}
