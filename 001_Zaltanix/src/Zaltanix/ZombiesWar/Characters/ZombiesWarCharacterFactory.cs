using System;
using System.Collections.Generic;
using zaltanix.core.model.character;
using zaltanix.corebase;
using Zaltanix.ZombiesWar.Model;
using Zenject;

namespace Zaltanix.ZombiesWar.Characters
{
    /// <summary>
    /// Builds typed ZombiesWar characters; the generic Create from the interface always throws, so
    /// callers must use CreateZombieWarCharacter.
    /// </summary>
    public class ZombiesWarCharacterFactory : ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel>
    {
        [Inject]
        private IGameStaticModel gameModel;
        
        [Inject]
        private Core.Game.Base.Warehouses.IWarehouse<Inventory> inventoryWarehouse;

        /// <summary>
        /// The generic factory method required by the ICharacterFactory interface.
        /// Should not be used directly for ZombiesWar characters - use CreateZombieWarCharacter instead.
        /// </summary>
        /// <param name="template">Character template</param>
        /// <param name="data">Character dynamic data</param>
        /// <returns>Character instance</returns>
        public Character Create(CharacterStaticModel template, CharacterDynamicModel data)
        {
            // This method exists only to satisfy the interface requirement
            // For actual ZombiesWar character creation, use CreateZombieWarCharacter instead
            throw new Exception("Incorrect Create call!");
        }

        /// <summary>
        /// Creates a ZombiesWar character with proper typing
        /// </summary>
        /// <param name="template">ZombiesWar character template</param>
        /// <param name="data">Character dynamic data</param>
        /// <returns>ZombiesWarCharacterModel instance</returns>
        public ZombiesWarCharacterModel CreateZombieWarCharacter(ZombiesWarCharacterStaticModel template, ZombiesWarCharacterDynamicModel data)
        {
            var inventories = new Dictionary<string, Inventory>();
            // Inventory ids that the warehouse cannot find are skipped, so the character gets only
            // the inventories already registered.
            foreach (var inventoryId in data.inventories)
            {
                var inventory = inventoryWarehouse.Find(inventoryId);
                if (inventory != null)
                {
                    // Keyed by template id, so two inventories sharing a template make Add throw a
                    // duplicate key exception.
                    inventories.Add(inventory.TemplateId, inventory);
                }
            }
            // The inventories must be registered in the warehouse before this runs, or the
            // character is built without them.
            return new ZombiesWarCharacterModel(template, data,  gameModel.GetLeveling(), inventories);
        }
    }
}
