/*
 * Replay data tied to an entity by integer GUID and type string.
 */
namespace Zaltanix.ZombiesWar.Model.Battle.Replay
{
    public interface IEntityRelated
    {
        int EntityGuid { get; }
        string EntityType { get; }
    }
}
