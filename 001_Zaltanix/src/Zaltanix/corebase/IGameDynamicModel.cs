using zaltanix.buildings;
using Zaltanix.Core.Game.Base.Model.Progress;

namespace zaltanix.corebase
{
    /// <summary>
    /// A player's game data, seen through the framework's base types.
    /// </summary>
    public interface IGameDynamicModel
    {
        BuildingDynamicModel GetBuilding(string id);
        ProgressDynamicModel GetProgressByTemplateId(string templateId);
        int GetProgressLevel(string templateId);
    }
}
