using System.Collections.Generic;

namespace zaltanix.corebase
{
    /// <summary>
    /// An inventory the player holds; its slots hold items looked up in the item warehouse.
    /// </summary>
    public class Inventory
    {
        public InventoryStaticModel Template { get; private set; }
        public InventoryDynamicModel Data { get; private set; }
        public IGameDynamicModel Owner { get; private set; }
        public List<Item> Items { get; private set; }

        /// <summary>
        /// Slot item ids the warehouse does not hold are left out.
        /// </summary>
        public void Init(InventoryStaticModel template, InventoryDynamicModel data, ItemWarehouse items, IGameDynamicModel owner)
        {
            Template = template;
            Data = data;
            Owner = owner;
            Items = new List<Item>();
            foreach (var itemId in data.items)
            {
                var item = items.Find(itemId);
                if (item != null)
                {
                    Items.Add(item);
                }
            }
        }

        public string Id
        {
            get { return Data.id; }
        }

        public string TemplateId
        {
            get { return Data.templateId; }
        }
    }
}
