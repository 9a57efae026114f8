/*
 * Time units, smallest first; their int values index ToShortReadableTime's tables.
 */
namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
    public enum TIME_UNIT
    {
        SECOND,
        M,
        H,
        DAY
    }
}
