/*
 * Holds one player's dynamic game data as Json.NET deserializes it: a main character and a
 * dictionary by id for each kind of record, with the record types given as type parameters. Typed
 * getters return entries by id. Explicit IGameDynamicModel members pass the same records out as
 * their base types, and cast back when the interface sets a quest, group or statistic. Clear
 * empties every table so the object can be filled again.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using zaltanix.buildings;
using zaltanix.core.model.character;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Statistics;

namespace zaltanix.corebase
{
    /// <summary>
    /// A player's game data as the server sends it: one table by id for each kind of record,
    /// typed by the game's own record types. A missing id reads as null.
    /// </summary>
    public class GameDynamicModel<TPlayer, TCharacter, TItem, TBuilding, TInventory, TProgress, TQuest, TQuestGroup,
        TStatistics, TInbox, TSale, TIncrementalSale, TFriend, TSuggestedFriends> : IGameDynamicModel
        where TCharacter : CharacterDynamicModel
        where TBuilding : BuildingDynamicModel
        where TProgress : ProgressDynamicModel
        where TQuest : QuestDynamicModel
        where TQuestGroup : QuestGroupDynamicModel
        where TStatistics : StatisticsDynamicModel
    {
        /// <summary>
        /// Public field names are the JSON keys, so renaming one changes which payload table it
        /// reads.
        /// </summary>
        public TCharacter main_player;
        /// <summary>
        /// Each table starts empty, so a table absent from the payload reads as empty rather than
        /// null.
        /// </summary>
        public Dictionary<string, TPlayer> players = new Dictionary<string, TPlayer>();
        public Dictionary<string, TCharacter> characters = new Dictionary<string, TCharacter>();
        public Dictionary<string, TItem> items = new Dictionary<string, TItem>();
        public Dictionary<string, TBuilding> buildings = new Dictionary<string, TBuilding>();
        public Dictionary<string, TInventory> inventories = new Dictionary<string, TInventory>();
        public Dictionary<string, TProgress> progress = new Dictionary<string, TProgress>();
        public Dictionary<string, TStatistics> statistics = new Dictionary<string, TStatistics>();
        public Dictionary<string, TInbox> inbox = new Dictionary<string, TInbox>();
        public Dictionary<string, TSale> sales = new Dictionary<string, TSale>();
        public Dictionary<string, TIncrementalSale> incrementalSales = new Dictionary<string, TIncrementalSale>();
        public Dictionary<string, TFriend> friends = new Dictionary<string, TFriend>();
        public Dictionary<string, TSuggestedFriends> suggestedFriends = new Dictionary<string, TSuggestedFriends>();
        /// <summary>
        /// Chests are stored as ChestDynamicModel directly rather than through a type parameter.
        /// </summary>
        public Dictionary<string, ChestDynamicModel> playerChests = new Dictionary<string, ChestDynamicModel>();

        /// <summary>
        /// Json.NET skips non-public fields by default; this attribute includes the field under the
        /// name quests.
        /// </summary>
        [JsonProperty("quests")]
        protected Dictionary<string, TQuest> _quests = new Dictionary<string, TQuest>();

        /// <summary>
        /// Stored under questsGroups in the JSON, not under the field name.
        /// </summary>
        [JsonProperty("questsGroups")]
        protected Dictionary<string, TQuestGroup> _questGroups = new Dictionary<string, TQuestGroup>();

        /// <summary>
        /// These return the live key collections, which follow later changes; changing a table
        /// while one of its key collections is being enumerated throws.
        /// </summary>
        public IEnumerable<string> Players { get { return players.Keys; } }
        public IEnumerable<string> Characters { get { return characters.Keys; } }
        public IEnumerable<string> Items { get { return items.Keys; } }
        public IEnumerable<string> Buildings { get { return buildings.Keys; } }
        public IEnumerable<string> Inventories { get { return inventories.Keys; } }
        public IEnumerable<string> Sales { get { return sales.Keys; } }
        public IEnumerable<string> Quests { get { return _quests.Keys; } }
        public IEnumerable<string> QuestsGroups { get { return _questGroups.Keys; } }

        /// <summary>
        /// Each getter gives the type's default, which is null for class records, when the id is
        /// absent.
        /// </summary>
        public TPlayer GetPlayer(string id) { return players.GetValueOrDefault(id); }
        public TCharacter GetCharacter(string id) { return characters.GetValueOrDefault(id); }
        /// <summary>
        /// Explicit members let code that knows only IGameDynamicModel get the records as their
        /// base types, which the where constraints allow.
        /// </summary>
        CharacterDynamicModel IGameDynamicModel.GetCharacter(string id) { return GetCharacter(id); }
        public TItem GetItem(string id) { return items.GetValueOrDefault(id); }
        public TBuilding GetBuilding(string id) { return buildings.GetValueOrDefault(id); }
        public TInventory GetInventory(string id) { return inventories.GetValueOrDefault(id); }
        public TSale GetSale(string id) { return sales.GetValueOrDefault(id); }
        public TQuest GetQuest(string id) { return _quests.GetValueOrDefault(id); }
        public TQuestGroup GetQuestGroup(string id) { return _questGroups.GetValueOrDefault(id); }

        /// <summary>
        /// Returns the field directly, so it is null before any data is set and after Clear.
        /// </summary>
        public TCharacter GetMainCharacter()
        {
            return main_player;
        }
        CharacterDynamicModel IGameDynamicModel.GetMainCharacter() { return GetMainCharacter(); }

        /// <summary>
        /// Set methods replace any record already stored under that id.
        /// </summary>
        public void SetQuest(string id, TQuest quest) { _quests[id] = quest; }
        public void SetQuestsGroup(string id, TQuestGroup group) { _questGroups[id] = group; }
        public void SetStatistic(string id, TStatistics statistic) { statistics[id] = statistic; }
        public TStatistics GetStatistic(string id) { return statistics.GetValueOrDefault(id); }
        /// <summary>
        /// Removing an absent id does nothing.
        /// </summary>
        public void RemoveChest(string id) { playerChests.Remove(id); }

        /// <summary>
        /// The progress record of a template (a chapter, a tutorial), or null when there is none.
        /// </summary>
        public TProgress GetProgressByTemplateId(string templateId)
        {
            // Linear scan over all records; when several share a templateId, the one met first in
            // the dictionary's enumeration order wins.
            foreach (var record in progress.Values)
            {
                if (record.templateId == templateId)
                {
                    return record;
                }
            }

            return null;
        }

        public int GetProgressLevel(string templateId)
        {
            var record = GetProgressByTemplateId(templateId);
            // No record counts as level 0: a template never started returns 0, and one whose
            // record has currentLevel 3 returns 3.
            return record == null ? 0 : record.currentLevel;
        }

        BuildingDynamicModel IGameDynamicModel.GetBuilding(string id) { return GetBuilding(id); }
        ProgressDynamicModel IGameDynamicModel.GetProgressByTemplateId(string templateId) { return GetProgressByTemplateId(templateId); }
        QuestDynamicModel IGameDynamicModel.GetQuest(string id) { return GetQuest(id); }
        QuestGroupDynamicModel IGameDynamicModel.GetQuestGroup(string id) { return GetQuestGroup(id); }
        /// <summary>
        /// The cast throws InvalidCastException when the record given is not a TQuest, so callers
        /// must pass the game's own quest type.
        /// </summary>
        void IGameDynamicModel.SetQuest(string id, QuestDynamicModel quest) { SetQuest(id, (TQuest)quest); }
        void IGameDynamicModel.SetQuestsGroup(string id, QuestGroupDynamicModel group) { SetQuestsGroup(id, (TQuestGroup)group); }
        StatisticsDynamicModel IGameDynamicModel.GetStatistic(string id) { return GetStatistic(id); }
        /// <summary>
        /// The same cast rule as SetQuest applies here, for TStatistics.
        /// </summary>
        void IGameDynamicModel.SetStatistic(string id, StatisticsDynamicModel statistic) { SetStatistic(id, (TStatistics)statistic); }

        public void Clear()
        {
            // main_player is reset too, so GetMainCharacter returns null until new data is loaded.
            main_player = null;
            players.Clear();
            characters.Clear();
            items.Clear();
            buildings.Clear();
            inventories.Clear();
            progress.Clear();
            statistics.Clear();
            inbox.Clear();
            sales.Clear();
            incrementalSales.Clear();
            friends.Clear();
            suggestedFriends.Clear();
            playerChests.Clear();
            _quests.Clear();
            _questGroups.Clear();
        }
    }
}
