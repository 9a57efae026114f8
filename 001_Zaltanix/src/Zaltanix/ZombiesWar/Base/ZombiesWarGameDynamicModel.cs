/*
 * Builds runtime model objects from the player's dynamic data and keeps them in one warehouse per
 * kind. Zenject fills the injected fields, and then OnInject injects into the character factory
 * and the quest-group warehouse. Init empties every warehouse and calls RefreshWarehouses. Each
 * refresh step walks one id collection inherited from the base dynamic model, finds the matching
 * static template in ZombieWarGameStaticModel for each unregistered entry, builds a model and
 * registers it under its id. The order of the steps matters, because later kinds read warehouses
 * that earlier steps fill, as inventories do with the item warehouse.
 */
using zaltanix.buildings;
using zaltanix.core.json;
using zaltanix.corebase;
using zaltanix.coreserver.friends;
using Zaltanix.Core.Game.Base.Model.Inbox;
using Zaltanix.Core.Game.Base.Model.IncrementalSales;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Model.Statistics;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Game.Warehouses;
using Zaltanix.Frameworks.Quests.Warehouses;
using Zaltanix.Assets.Game.Scripts.Warehouses;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombieWar.Game.Model;
using zaltanix.inapp;
using Zenject;
using Character = zaltanix.core.model.character.Character;

namespace Zaltanix.ZombiesWar.Base
{
    public class ZombiesWarGameDynamicModel : GameDynamicModel<PlayerDynamicModel, ZombiesWarCharacterDynamicModel,
        ItemDynamicModel, BuildingDynamicModel, InventoryDynamicModel, ProgressDynamicModel, QuestDynamicModel,
        QuestGroupDynamicModel, StatisticsDynamicModel, InBoxModel, SaleDynamicModel, IncrementalSaleDynamicModel,
        FriendModel, SuggestedFriendsModel> 
    {
        /// <summary>
        /// Used to inject into collaborators and to resolve the Building, Item, Inventory and
        /// Player instances built during a refresh.
        /// </summary>
        [Inject] private DiContainer _zenject;
        /// <summary>
        /// Source of static templates. Each refresh step looks templates up here, either by
        /// template id or by map key.
        /// </summary>
        [Inject] ZombieWarGameStaticModel _gameStaticModel;
        [Inject] ChestFactory _chestFactory;
        [Inject] ISalesSystem _salesSystem;
        [Inject] IncrementalSaleFactory _incrementalSaleFactory;
        [Inject] protected ZombiesWarCharacterFactory CharacterFactory;
        [Inject] IWarehouse<ISale> _salesWarehouse;
        [Inject] SaleFactory _saleFactory;

        /// <summary>
        /// Set to a fresh non-negative random value on every Init call. Nothing else in this class
        /// reads it.
        /// </summary>
        public int TestID;

        /// <summary>
        /// Zenject placeholder factory, so the container can create this model with its injected
        /// members filled.
        /// </summary>
        public class Factory : Factory<ZombiesWarGameDynamicModel>
        {
        }

        [Inject] private BuildingWarehouse _buildingWarehouse;
        [Inject] private CharacterWarehouse _characterWarehouse;
        [Inject] private InventoryWarehouse _inventoryWarehouse;
        [Inject] private ItemWarehouse _itemWarehouse;
        [Inject] private PlayerWarehouse _playerWarehouse;
        [Inject] private ArenasWarehouse _arenasWarehouse;
        [Inject] private IncrementalSalesWarehouse _incrementalSalesWarehouse;
        [Inject] private ChestWarehouse _chestWarehouse;
        [Inject] private QuestsGroupsWarehouse _questGroupWarehouse;
        [Inject] private QuestsWarehouse _questsWarehouse;
        /// <summary>
        /// These two are injected straight into public readonly fields, while the other warehouses
        /// sit behind read-only properties.
        /// </summary>
        [Inject] public readonly ProgressWarehouse ProgressWarehouse;
        [Inject] public readonly StatisticsWarehouse StatisticsWarehouse;

        public BuildingWarehouse BuildingWarehouse => _buildingWarehouse;
        public CharacterWarehouse CharacterWarehouse => _characterWarehouse;
        public InventoryWarehouse InventoryWarehouse => _inventoryWarehouse;
        public ItemWarehouse ItemWarehouse => _itemWarehouse;
        public PlayerWarehouse PlayerWarehouse => _playerWarehouse;
        public ArenasWarehouse ArenasWarehouse => _arenasWarehouse;
        public IncrementalSalesWarehouse IncrementalSalesWarehouse => _incrementalSalesWarehouse;
        public ChestWarehouse ChestWarehouse => _chestWarehouse;
        public QuestsGroupsWarehouse QuestGroupWarehouse => _questGroupWarehouse;
        public QuestsWarehouse QuestsWarehouse => _questsWarehouse;

        /// <summary>
        /// Zenject calls this after it has filled the injected fields, so CharacterFactory and the
        /// quest-group warehouse already exist here. Injecting into them sets their own injected
        /// members before any refresh uses them.
        /// </summary>
        [Inject]
        public void OnInject()
        {
            _zenject.Inject(CharacterFactory);
            _zenject.Inject(QuestGroupWarehouse);
        }
        
        
        
        /// <summary>
        /// Every warehouse must be emptied first. Each refresh only creates models for ids its
        /// warehouse does not yet hold, so entries left over from earlier data would otherwise
        /// survive.
        /// </summary>
        public void Init()
        {
            _buildingWarehouse.Clear();
            _characterWarehouse.Clear();
            _inventoryWarehouse.Clear();
            _itemWarehouse.Clear();
            _playerWarehouse.Clear();
            _chestWarehouse.Clear();
            _arenasWarehouse.Clear();
            _incrementalSalesWarehouse.Clear();
            _salesWarehouse.Clear();
            _questsWarehouse.Clear();
            _questGroupWarehouse.Clear();
            ProgressWarehouse.Clear();
            StatisticsWarehouse.Clear();
      
            System.Random random = new System.Random();
            TestID = random.Next();

            RefreshWarehouses();
        }


        /// <summary>
        /// Adds up the quantities of all owned item entries that share a template, so stacks spread
        /// over several ids count together. For example, entries with quantities 3 and 5 for one
        /// template give 8, and a template with no entries gives 0.
        /// </summary>
        public int GetItemQuantity(string templateId)
        {
            int quantity = 0;
            foreach (var itemId in Items)
            {
                ItemDynamicModel item =  items[itemId];
                if (item.templateId == templateId)
                {
                    quantity += item.quantity;
                }
            }
            return quantity;
        }
        
        /// <summary>
        /// Refreshes the warehouses to ensure everything is up to date.
        /// </summary>
        public void RefreshWarehouses()
        {
            // Buildings and items come first. Inventories are initialised with the item warehouse.
            // Characters come after inventories, because the character factory looks up each
            // character's inventories in an injected inventory warehouse and drops any it cannot
            // find.
            RefreshBuildings();
            RefreshItems();
            RefreshInventories();
            RefreshCharacters();
            RefreshPlayers();
            RefreshQuestGroups();
            RefreshQuests();
            RefreshChests();
            RefreshSales();
        }

        /// <summary>
        /// The player's sales, each linked to the in-app entry it sells.
        /// </summary>
        protected void RefreshSales()
        {
            // Only sales without a registered model get a new one; models that already exist are
            // kept as they are.
            foreach (var saleId in Sales)
            {
                if (_salesWarehouse.Find(saleId) == null)
                {
                    ISale model = _saleFactory.Create();
                    // Links the new sale model to the sale data for this id before it is
                    // registered.
                    model.AssociateWith(GetSale(saleId));
                    _salesWarehouse.Register(saleId, model);
                }
            }
            // Runs once, after every new sale has been registered.
            _salesWarehouse.ResolveAllReferences();
        }

        protected void RefreshChests()
        {
            // Walks the chest map entries, but registers and checks each chest by its own id field
            // rather than by the map key.
            foreach(var kvChest in playerChests)
            {
                if(_chestWarehouse.Find(kvChest.Value.id) == null)
                {
                    var staticModel = _gameStaticModel.GetChest(kvChest.Value.templateId);

                    // Chests whose template has no static model are skipped and are not
                    // registered.
                    if (staticModel != null)
                    {
                        var dynamicModel = kvChest.Value;
                        var model = _chestFactory.Create() as ChestModel;
                        model.Init(dynamicModel, staticModel);
                        _chestWarehouse.Register(dynamicModel.id, model);
                    }
                }
            }

            // Pending links are resolved only after all new chests are registered.
            _chestWarehouse.ResolvePending();
        }

        protected void RefreshBuildings()
        {
            foreach (var modelId in Buildings)
            {
                if (_buildingWarehouse.Find(modelId) == null)
                {
                    BuildingDynamicModel dynamicModel = GetBuilding(modelId);
                    // The template lookup result goes straight into Init, with no null check here
                    // as chests and quests have.
                    BuildingStaticModel staticModel = _gameStaticModel.GetBuilding(dynamicModel.templateId);
                    Building model = _zenject.Resolve<Building>();
                    model.Init(staticModel, dynamicModel);
                    _buildingWarehouse.Register(modelId, model);
                }
            }

            _buildingWarehouse.ResolvePending();
        }

        protected void RefreshItems()
        {
            foreach (var modelId in Items)
            {
                // Because of the cast to Item, a stored entry of another type is treated as
                // missing.
                var model = _itemWarehouse.Find(modelId) as Item;
                if (model == null)
                {
                    var dynamicModel = GetItem(modelId);
                    var staticModel = _gameStaticModel.GetItem(dynamicModel.templateId);
                    model = _zenject.Resolve<Item>();
                    model.Init(staticModel, dynamicModel);
                    _itemWarehouse.Register(modelId, model);
                }                
            }

            _itemWarehouse.ResolvePending();
        }

        protected void RefreshInventories()
        {
            foreach (var modelId in Inventories)
            {
                if (_inventoryWarehouse.Find(modelId) == null)
                {
                    var dynamicModel = GetInventory(modelId);
                    var staticModel = _gameStaticModel.GetInventory(dynamicModel.templateId);
                    var model = _zenject.Resolve<Inventory>();
                    // The inventory receives the item warehouse and this model, which is why items
                    // must be refreshed before inventories.
                    model.Init(staticModel, dynamicModel, _itemWarehouse, this);
                    _inventoryWarehouse.Register(modelId, model);
                }                
            }

            _inventoryWarehouse.ResolvePending();
        }

        protected void RefreshCharacters()
        {
            foreach (var modelId in Characters)
            {
                if (_characterWarehouse.Find(modelId) == null)
                {
                    // These explicit casts throw InvalidCastException if the dynamic or static
                    // character is not the ZombiesWar type.
                    ZombiesWarCharacterDynamicModel dynamicModel = (ZombiesWarCharacterDynamicModel) GetCharacter(modelId);
                    ZombiesWarCharacterStaticModel staticModel = (ZombiesWarCharacterStaticModel) _gameStaticModel.GetCharacter(dynamicModel.templateId);
                    ZombiesWarCharacterModel model = CharacterFactory.CreateZombieWarCharacter(staticModel, dynamicModel);
                    _characterWarehouse.Register(modelId, model);
                }
            }
            _characterWarehouse.ResolvePending();
        }

        /// <summary>
        /// Players link the characters they own, so characters refresh first.
        /// </summary>
        protected void RefreshPlayers()
        {
            foreach (var modelId in Players)
            {
                if (_playerWarehouse.Find(modelId) == null)
                {
                    Player model = _zenject.Resolve<Player>();
                    // A player is built from its dynamic data alone; no static template is looked
                    // up.
                    model.Init(GetPlayer(modelId));
                    _playerWarehouse.Register(modelId, model);
                }
            }
            _playerWarehouse.ResolvePending();
        }

        protected void RefreshQuests()
        {
            // Quests find their template through the value's template_id and are skipped when it
            // has none. No ResolvePending call follows this loop.
            foreach (var kv in _quests)
            {
                if (_questsWarehouse.Find(kv.Key) == null)
                {
                    var staticModel = _gameStaticModel.GetQuest(kv.Value.template_id);
        
                    if (staticModel != null)
                    {
                        QuestDynamicModel dynamicModel = kv.Value;
                        Quest model = new Quest(staticModel, dynamicModel);
                        _questsWarehouse.Register(kv.Key, model);
                    }
                }
            }
        }

        protected void RefreshQuestGroups()
        {
            foreach (var kv in _questGroups)
            {
                if (_questGroupWarehouse.Find(kv.Key) == null)
                {
                    // Quest groups find their static template by the map key itself, not by a
                    // template id field.
                    var staticModel = _gameStaticModel.GetQuestGroup(kv.Key);

                    if (staticModel != null)
                    {
                        QuestGroupDynamicModel dynamicModel = kv.Value;
                        QuestGroup model = new QuestGroup(staticModel, dynamicModel);
                        _questGroupWarehouse.Register(kv.Key, model);
                    }
                }
            }
        }
    }
}
