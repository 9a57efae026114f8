/*
 * Declares the per-player data the framework works with through base types. Buildings, characters
 * and quests are looked up by instance id, but progress is looked up by template id. Quests, quest
 * groups and statistics can also be written back by id, and chests can be removed by id.
 */
using System.Collections.Generic;
using zaltanix.core.model.character;
using zaltanix.buildings;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Statistics;

namespace zaltanix.corebase
{
    /// <summary>
    /// A player's game data, seen through the framework's base types.
    /// </summary>
    public interface IGameDynamicModel
    {
        BuildingDynamicModel GetBuilding(string id);
        CharacterDynamicModel GetCharacter(string id);
        CharacterDynamicModel GetMainCharacter();
        /// <summary>
        /// Progress is keyed by template id, not by the id of a progress instance.
        /// </summary>
        ProgressDynamicModel GetProgressByTemplateId(string templateId);
        int GetProgressLevel(string templateId);

        IEnumerable<string> Quests { get; }
        IEnumerable<string> QuestsGroups { get; }
        QuestDynamicModel GetQuest(string id);
        QuestGroupDynamicModel GetQuestGroup(string id);
        /// <summary>
        /// Quests and quest groups can be written back by id, and they are the only collections
        /// here with key listings.
        /// </summary>
        void SetQuest(string id, QuestDynamicModel quest);
        void SetQuestsGroup(string id, QuestGroupDynamicModel group);
        StatisticsDynamicModel GetStatistic(string id);
        void SetStatistic(string id, StatisticsDynamicModel statistic);
        void RemoveChest(string id);
    }
}
