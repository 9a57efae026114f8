using zaltanix.buildings;

namespace zaltanix.corebase
{
    /// <summary>
    /// A player's game data, seen through the framework's base types.
    /// </summary>
    public interface IGameDynamicModel
    {
        BuildingDynamicModel GetBuilding(string id);
        int GetProgressLevel(string templateId);
    }
}
