using zaltanix.corebase;
using zaltanix.coreserver.calls.gachas;
using Zaltanix.ZombiesWar.Model.Items;
using Zenject;
using ItemStaticModel = Zaltanix.ZombiesWar.Model.Items.ItemStaticModel;

namespace Zaltanix.ZombiesWar.Model.Gachas.Prizes
{
    /// <summary>
    /// Turns server prize results into typed prize models and makes copies of existing prizes,
    /// optionally with a new delta.
    /// </summary>
    public class GachaPrizeFactory : IFactory<GachaPrizesModel, GachaPrizeModel>,
        IFactory<GachaPrizeModel, GachaPrizeModel>,
        IFactory<GachaPrizeModel, int, GachaPrizeModel>
    {
        readonly DiContainer _container;
        readonly IGameStaticModel _gameStaticModel;

        public GachaPrizeFactory(DiContainer container, IGameStaticModel gameStaticModel)
        {
            _container = container;
            _gameStaticModel = gameStaticModel;
        }
        
        public GachaPrizeModel Create(GachaPrizesModel prize)
        {
            // Fragment checks run before the type switch because character and item fragments
            // arrive typed as Item.
            EType type = GachaPrizeModel.ConvertToType(prize.Type);
            
            // Check if this is a character fragment item - create character prize instead
            if (IsCharacterFragment(prize))
            {
                return CreateCharacterFromFragment(prize);
            }
            
            // Check if this is an item fragment - create item fragment prize instead
            if (IsItemFragment(prize))
            {
                return CreateItemFragmentPrize(prize);
            }

            switch (type)
            {
                // None and unknown types yield null, so callers must handle a null prize.
                case EType.None:
                    return null;
                case EType.Item:
                    return CreateItemPrize(prize);
                case EType.Resource:
                    // The resource id is passed both as the prize Id and as ResourceId, and value
                    // serves as both total and delta.
                    return _container.Instantiate<ResourceGachaPrizeModel>(new object[]
                    {
                        prize.json, 
                        prize.json, 
                        prize.value,
                        prize.value
                    });
                case EType.Character:
                    return CreateCharacterFromFragment(prize);
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// Copies a prize keeping every field; returns null when Type does not match the runtime
        /// class.
        /// </summary>
        public GachaPrizeModel Create(GachaPrizeModel prize)
        {
            switch (prize.Type)
            {
                case EType.Character:
                    var characterPrize = prize as CharacterGachaPrizeModel;
                    if(characterPrize == null) return null;
                    return _container.Instantiate<CharacterGachaPrizeModel>(new object[]
                    {
                        characterPrize.Id,
                        characterPrize.DataId,
                        characterPrize.TemplateId,
                        characterPrize.FragmentItemDataId,
                        characterPrize.Amount,
                        characterPrize.AmountDelta,
                        characterPrize.IsNew
                    });
                case EType.Resource:
                    var resourcePrize = prize as ResourceGachaPrizeModel;
                    if(resourcePrize == null) return null;
                    return _container.Instantiate<ResourceGachaPrizeModel>(new object[]
                    {
                        resourcePrize.Id,
                        resourcePrize.ResourceId,
                        resourcePrize.Amount,
                        resourcePrize.AmountDelta
                    });
                case EType.Item:
                    var itemPrize = prize as ItemGachaPrizeModel;
                    if(itemPrize == null) return null;
                    return _container.Instantiate<ItemGachaPrizeModel>(new object[]
                    {
                        itemPrize.Id,
                        itemPrize.DataId,
                        itemPrize.TemplateId,
                        itemPrize.Amount,
                        itemPrize.AmountDelta,
                        itemPrize.IsNew
                    });
                case EType.ItemFragment:
                    var itemFragmentPrize = prize as ItemFragmentGachaPrizeModel;
                    if(itemFragmentPrize == null) return null;
                    return _container.Instantiate<ItemFragmentGachaPrizeModel>(new object[]
                    {
                        itemFragmentPrize.Id,
                        itemFragmentPrize.DataId,
                        itemFragmentPrize.TemplateId,
                        itemFragmentPrize.Amount,
                        itemFragmentPrize.AmountDelta,
                        itemFragmentPrize.IsNew
                    });
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// Same copy as above, but AmountDelta is replaced by amountObtained while Amount stays the
        /// stored total.
        /// </summary>
        public GachaPrizeModel Create(GachaPrizeModel prize, int amountObtained)
        {
            switch (prize.Type)
            {
                case EType.Character:
                    var characterPrize = prize as CharacterGachaPrizeModel;
                    if (characterPrize == null) return null;
                    return _container.Instantiate<CharacterGachaPrizeModel>(new object[]
                    {
                        characterPrize.Id,
                        characterPrize.DataId,
                        characterPrize.TemplateId,
                        characterPrize.FragmentItemDataId,
                        characterPrize.Amount,
                        amountObtained,
                        characterPrize.IsNew
                    });
                case EType.Resource:
                    var resourcePrize = prize as ResourceGachaPrizeModel;
                    if (resourcePrize == null) return null;
                    return _container.Instantiate<ResourceGachaPrizeModel>(new object[]
                    {
                        resourcePrize.Id,
                        resourcePrize.ResourceId,
                        resourcePrize.Amount,
                        amountObtained
                    });
                case EType.Item:
                    var itemPrize = prize as ItemGachaPrizeModel;
                    if (itemPrize == null) return null;
                    return _container.Instantiate<ItemGachaPrizeModel>(new object[]
                    {
                        itemPrize.Id,
                        itemPrize.DataId,
                        itemPrize.TemplateId,
                        itemPrize.Amount,
                        amountObtained,
                        itemPrize.IsNew
                    });
                case EType.ItemFragment:
                    var itemFragmentPrize = prize as ItemFragmentGachaPrizeModel;
                    if (itemFragmentPrize == null) return null;
                    return _container.Instantiate<ItemFragmentGachaPrizeModel>(new object[]
                    {
                        itemFragmentPrize.Id,
                        itemFragmentPrize.DataId,
                        itemFragmentPrize.TemplateId,
                        itemFragmentPrize.Amount,
                        amountObtained,
                        itemFragmentPrize.IsNew
                    });
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// Checks if the prize is an item that grants character fragments.
        /// </summary>
        bool IsCharacterFragment(GachaPrizesModel prize)
        {
            EType type = GachaPrizeModel.ConvertToType(prize.Type);
            // Only Item prizes can be fragments; other types skip the static lookup.
            if (type != EType.Item) return false;
            
            var itemStaticModel = _gameStaticModel.GetItem(prize.json);
            var staticModel = itemStaticModel as ItemStaticModel;
            if (staticModel == null)
            {
                UnityEngine.Debug.LogError($"Failed to find static for item {prize.json}");
                return false;
            }
            
            // The literal "none" counts as no fragment, the same as null or empty.
            return !string.IsNullOrEmpty(staticModel.FragmentCharacter) && staticModel.FragmentCharacter != "none";
        }
        
        /// <summary>
        /// Checks if the prize is an item that grants item fragments.
        /// </summary>
        bool IsItemFragment(GachaPrizesModel prize)
        {
            EType type = GachaPrizeModel.ConvertToType(prize.Type);
            if (type != EType.Item) return false;
            
            // Unlike the character check, a missing static returns false with no error log.
            var itemStaticModel = _gameStaticModel.GetItem(prize.json);
            var staticModel = itemStaticModel as ItemStaticModel;
            if (staticModel == null)
            {
                return false;
            }
            
            return !string.IsNullOrEmpty(staticModel.FragmentItem) && staticModel.FragmentItem != "none";
        }
        
        /// <summary>
        /// Creates a CharacterGachaPrizeModel from a character fragment item prize.
        /// The server creates the character fragment item in characters_created.
        /// </summary>
        CharacterGachaPrizeModel CreateCharacterFromFragment(GachaPrizesModel prize)
        {
            var itemStaticModel = _gameStaticModel.GetItem(prize.json);
            var staticModel = itemStaticModel as ItemStaticModel;
            if (staticModel == null)
            {
                UnityEngine.Debug.LogError($"Failed to find static for item {prize.json}");
                return null;
            }
            
            // Prize Id is the item template id, while TemplateId below is the character the
            // fragment belongs to.
            string templateId = prize.json;
            int totalAmount = prize.value;
            // Total and delta are both prize.value, so for a prize of 10 both read 10 even if the
            // player already held some.
            int amountDelta = prize.value; // For simplicity, assume delta is same as total for first obtain
            bool isNew = prize.is_new;
            
            // When we give a Character Prize, the server always creates a character fragment item not yet linked to a character.
            // We check characters_created since the DataId corresponds to a character fragment item that needs to be resolved against Character Static Model ID and a Character model will be created.
            var fragmentItemDataId = string.Empty;
            var characterTemplateId = staticModel.FragmentCharacter; // FragmentCharacter field specifies which character this is a fragment for
            var secondaryFragmentItemDataId = string.Empty;
            // Only the first created id is used; with no created ids DataId stays empty.
            if (prize.characters_created != null && prize.characters_created.Length > 0)
            {
                fragmentItemDataId = prize.characters_created[0]; // Character fragment item DataId
            }

            if (prize.items_created != null && prize.items_created.Length > 0)
            {
                // Also only the first entry; stays empty when items_created is null or empty.
                secondaryFragmentItemDataId = prize.items_created[0];
            }

            return _container.Instantiate<CharacterGachaPrizeModel>(new object[]
            {
                templateId,                    // Id
                fragmentItemDataId,            // DataId (character fragment item)
                characterTemplateId,           // TemplateId (the character this is for)
                secondaryFragmentItemDataId,   // FragmentItemDataId (each Character has a generic Item fragment they use to craft)
                totalAmount,                   // Amount
                amountDelta,                   // AmountDelta
                isNew                          // IsNew
            });
        }
        
        
        /// <summary>
        /// Creates an ItemFragmentGachaPrizeModel from an item fragment item prize.
        /// The server creates the item fragment item in items_created.
        /// </summary>
        ItemFragmentGachaPrizeModel CreateItemFragmentPrize(GachaPrizesModel prize)
        {
            // The template id fills both Id and TemplateId.
            string templateId = prize.json; // The item template (e.g., "item_met_headshield_fragment2")
            int totalAmount = prize.value;
            int amountDelta = prize.value; // For simplicity, assume delta is same as total for first obtain
            bool isNew = prize.is_new;
            
            // Server creates an item_fragment item in items_created
            string fragmentItemDataId = string.Empty;
            // Only the first created item id is kept; extra ids are ignored.
            if (prize.items_created != null && prize.items_created.Length > 0)
            {
                fragmentItemDataId = prize.items_created[0]; // Item fragment item DataId
            }
            
            return _container.Instantiate<ItemFragmentGachaPrizeModel>(new object[]
            {
                templateId,           // Id
                fragmentItemDataId,   // DataId (item fragment item)
                templateId,           // TemplateId
                totalAmount,          // Amount
                amountDelta,          // AmountDelta
                isNew                 // IsNew
            });
        }
        
        /// <summary>
        /// Creates an ItemGachaPrizeModel from an item prize.
        /// The server creates the item in items_created.
        /// </summary>
        ItemGachaPrizeModel CreateItemPrize(GachaPrizesModel prize)
        {
            // Same pattern as item fragments: template id for Id and TemplateId, value for total
            // and delta.
            string templateId = prize.json; // The item template (e.g., "item_met_armor")
            int totalAmount = prize.value;
            int amountDelta = prize.value; // For simplicity, assume delta is same as total for first obtain
            bool isNew = prize.is_new;
            
            // Server creates an item item in items_created
            string itemDataId = string.Empty;
            if (prize.items_created != null && prize.items_created.Length > 0)
            {
                itemDataId = prize.items_created[0]; // Item DataId
            }
            
            return _container.Instantiate<ItemGachaPrizeModel>(new object[]
            {
                templateId,   // Id
                itemDataId,   // DataId (item item)
                templateId,   // TemplateId
                totalAmount,  // Amount
                amountDelta,  // AmountDelta
                isNew         // IsNew
            });
        }
    }
}
