/*
 * Gacha prize kinds: none, item, character, resource and item fragment.
 */
namespace Zaltanix.ZombiesWar.Model.Gachas.Prizes
{
    public enum EType
    {
        None,

        Item,

        Character,

        Resource,

        ItemFragment,
    }
}
