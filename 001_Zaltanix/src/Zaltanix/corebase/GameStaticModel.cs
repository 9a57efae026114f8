/*
 * Holds the game's static records in one string-keyed table per kind and lets the game pick each
 * kind's concrete record type through the generic parameters. The typed getters serve code that
 * knows those concrete types, and the explicit IGameStaticModel members hand back the same objects
 * as base types. Each getter uses GetValueOrDefault, so an unknown id yields the default of a
 * class-constrained type. Quests and quest groups are the only tables with setters, and the
 * base-typed setters cast down to the concrete record types before storing.
 */
using System.Collections.Generic;
using System.Linq;
using zaltanix.buildings;
using zaltanix.core.model.character;
using zaltanix.resources;
using Zaltanix.Core.Game.Arenas;
using Zaltanix.Core.Game.Base.Model.Quests;

namespace zaltanix.corebase
{
    /// <summary>
    /// The game's static data, read from JSON: one table by id for each kind of record, typed by
    /// the game's own record types. The configuration is the "config" entry of config. A missing
    /// id reads as null.
    /// </summary>
    public class GameStaticModel<TInApp, TInGame, TResource, TCharacter, TLeveling, TItem, TBuilding, TInventory,
        TConfig, TGachaSpin, TBundle, TArena, TQuest, TQuestGroup> : IGameStaticModel
        where TInApp : InAppStaticModel
        where TInGame : InGameStaticModel
        where TResource : ResourceStaticModel
        where TCharacter : CharacterStaticModel
        where TLeveling : LevelingStaticModel
        where TItem : ItemStaticModel
        where TBuilding : BuildingStaticModel
        where TInventory : InventoryStaticModel
        where TConfig : ConfigurationStaticModel
        where TArena : ArenaStaticModel
        where TQuest : QuestStaticModel
        where TQuestGroup : QuestGroupStaticModel
    {
        /// <summary>
        /// The tables are public and mutable, so any caller can add or replace records directly,
        /// not only through SetQuest and SetQuestGroup.
        /// </summary>
        public Dictionary<string, TInApp> inapps = new Dictionary<string, TInApp>();
        public Dictionary<string, TInGame> ingames = new Dictionary<string, TInGame>();
        public Dictionary<string, TResource> resources = new Dictionary<string, TResource>();
        public Dictionary<string, TCharacter> characters = new Dictionary<string, TCharacter>();
        public Dictionary<string, TLeveling> leveling = new Dictionary<string, TLeveling>();
        public Dictionary<string, TItem> items = new Dictionary<string, TItem>();
        public Dictionary<string, TBuilding> buildings = new Dictionary<string, TBuilding>();
        public Dictionary<string, TInventory> inventories = new Dictionary<string, TInventory>();
        /// <summary>
        /// GetConfiguration reads only the entry keyed "config"; any other keys stay stored but no
        /// method here returns them.
        /// </summary>
        public Dictionary<string, TConfig> config = new Dictionary<string, TConfig>();
        /// <summary>
        /// gachas and bundles have no getter, and their type parameters carry no constraint, so
        /// they are reached only through these fields.
        /// </summary>
        public Dictionary<string, TGachaSpin> gachas = new Dictionary<string, TGachaSpin>();
        public Dictionary<string, TBundle> bundles = new Dictionary<string, TBundle>();
        public Dictionary<string, TArena> arenas = new Dictionary<string, TArena>();
        public Dictionary<string, TQuest> quests = new Dictionary<string, TQuest>();
        public Dictionary<string, TQuestGroup> questGroups = new Dictionary<string, TQuestGroup>();
        /// <summary>
        /// Chests use ChestStaticModel itself rather than a type parameter, so every game shares
        /// one chest record type.
        /// </summary>
        public Dictionary<string, ChestStaticModel> chests = new Dictionary<string, ChestStaticModel>();

        /// <summary>
        /// These are live key views, so later additions show up in them, and changing a table while
        /// one of them is being enumerated throws.
        /// </summary>
        public IEnumerable<string> InApps { get { return inapps.Keys; } }
        public IEnumerable<string> InGames { get { return ingames.Keys; } }
        public IEnumerable<string> Characters { get { return characters.Keys; } }
        public IEnumerable<string> Arenas { get { return arenas.Keys; } }

        /// <summary>
        /// A null id throws ArgumentNullException from the dictionary lookup, while an unknown id
        /// returns null.
        /// </summary>
        public TInApp GetInApp(string id) { return inapps.GetValueOrDefault(id); }
        public TInGame GetInGame(string id) { return ingames.GetValueOrDefault(id); }
        public TResource GetResource(string id) { return resources.GetValueOrDefault(id); }
        public TCharacter GetCharacter(string id) { return characters.GetValueOrDefault(id); }
        public TItem GetItem(string id) { return items.GetValueOrDefault(id); }
        public TBuilding GetBuilding(string id) { return buildings.GetValueOrDefault(id); }
        public TInventory GetInventory(string id) { return inventories.GetValueOrDefault(id); }
        public TArena GetArena(string id) { return arenas.GetValueOrDefault(id); }
        public TQuest GetQuest(string id) { return quests.GetValueOrDefault(id); }
        public TQuestGroup GetQuestGroup(string id) { return questGroups.GetValueOrDefault(id); }
        public ChestStaticModel GetChest(string id) { return chests.GetValueOrDefault(id); }
        public TConfig GetConfiguration() { return config.GetValueOrDefault("config"); }

        public Dictionary<string, LevelingStaticModel> GetLeveling()
        {
            // A new dictionary is built on each call because generic invariance prevents returning
            // leveling directly. Adding or removing entries there leaves the table unchanged, but
            // the values are the same record objects.
            return leveling.ToDictionary(entry => entry.Key, entry => (LevelingStaticModel)entry.Value);
        }

        /// <summary>
        /// The indexer overwrites a record that already has the same id, where Add would throw.
        /// </summary>
        public void SetQuest(string id, TQuest quest) { quests[id] = quest; }
        public void SetQuestGroup(string id, TQuestGroup group) { questGroups[id] = group; }

        /// <summary>
        /// These explicit members let callers that hold only IGameStaticModel reach the records as
        /// base types.
        /// </summary>
        InAppStaticModel IGameStaticModel.GetInApp(string id) { return GetInApp(id); }
        InGameStaticModel IGameStaticModel.GetInGame(string id) { return GetInGame(id); }
        ResourceStaticModel IGameStaticModel.GetResource(string id) { return GetResource(id); }
        CharacterStaticModel IGameStaticModel.GetCharacter(string id) { return GetCharacter(id); }
        ItemStaticModel IGameStaticModel.GetItem(string id) { return GetItem(id); }
        BuildingStaticModel IGameStaticModel.GetBuilding(string id) { return GetBuilding(id); }
        ConfigurationStaticModel IGameStaticModel.GetConfiguration() { return GetConfiguration(); }
        QuestStaticModel IGameStaticModel.GetQuest(string id) { return GetQuest(id); }
        QuestGroupStaticModel IGameStaticModel.GetQuestGroup(string id) { return GetQuestGroup(id); }
        /// <summary>
        /// A record that is not a TQuest throws InvalidCastException here, while null passes the
        /// cast and is stored.
        /// </summary>
        void IGameStaticModel.SetQuest(string id, QuestStaticModel quest) { SetQuest(id, (TQuest)quest); }
        void IGameStaticModel.SetQuestGroup(string id, QuestGroupStaticModel group) { SetQuestGroup(id, (TQuestGroup)group); }
    }
}
