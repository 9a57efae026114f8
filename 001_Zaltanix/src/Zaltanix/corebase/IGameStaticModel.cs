/*
 * Declares the read side of the static data through the framework's base record types. It also
 * allows writes to quests and quest groups only, and GameStaticModel implements it for any set of
 * concrete record types.
 */
using System.Collections.Generic;
using zaltanix.buildings;
using zaltanix.core.model.character;
using zaltanix.resources;
using Zaltanix.Core.Game.Base.Model.Quests;

namespace zaltanix.corebase
{
    /// <summary>
    /// The game's static data, seen through the framework's base types.
    /// </summary>
    public interface IGameStaticModel
    {
        IEnumerable<string> InApps { get; }
        IEnumerable<string> InGames { get; }
        IEnumerable<string> Characters { get; }

        InAppStaticModel GetInApp(string id);
        InGameStaticModel GetInGame(string id);
        ResourceStaticModel GetResource(string id);
        CharacterStaticModel GetCharacter(string id);
        /// <summary>
        /// Returns the whole leveling table at once, where every other kind is looked up one id at
        /// a time.
        /// </summary>
        Dictionary<string, LevelingStaticModel> GetLeveling();
        ItemStaticModel GetItem(string id);
        BuildingStaticModel GetBuilding(string id);
        ConfigurationStaticModel GetConfiguration();
        QuestStaticModel GetQuest(string id);
        QuestGroupStaticModel GetQuestGroup(string id);
        void SetQuest(string id, QuestStaticModel quest);
        void SetQuestGroup(string id, QuestGroupStaticModel group);
    }
}
