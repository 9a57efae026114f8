/*
 * Kinds of prize a gacha reply gives; GachaPrizesModel.Type holds one.
 */
namespace zaltanix.coreserver.gachas
{
    public enum GachaType
    {
        empty,
        item,
        resource,
        character
    }
}
