using System.Collections.Generic;

namespace zaltanix.corebase
{
    /// <summary>
    /// An inventory the player holds; its slots hold items looked up in the item warehouse. Slot i
    /// holds the item of Data.items[i]; a slot past them, or whose item is not found, is empty.
    /// </summary>
    public class Inventory
    {
        public InventoryStaticModel Template { get; private set; }
        public InventoryDynamicModel Data { get; private set; }
        public IGameDynamicModel Owner { get; private set; }
        public List<Item> Items { get; private set; }

        private Item[] _slots;

        /// <summary>
        /// Slot item ids the warehouse does not hold are left out.
        /// </summary>
        public void Init(InventoryStaticModel template, InventoryDynamicModel data, ItemWarehouse items, IGameDynamicModel owner)
        {
            Template = template;
            Data = data;
            Owner = owner;
            Items = new List<Item>();
            _slots = new Item[data.items.Length];
            for (int i = 0; i < data.items.Length; i++)
            {
                var item = items.Find(data.items[i]);
                if (item != null)
                {
                    Items.Add(item);
                    _slots[i] = item;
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

        public int Size
        {
            get { return Template.size; }
        }

        public Item GetItemBySlotPosition(int slot)
        {
            return slot >= 0 && slot < _slots.Length ? _slots[slot] : null;
        }

        /// <summary>
        /// Whether the slot exists in this inventory, so the item can be put in it.
        /// </summary>
        public bool IsValidSlot(int slot, Item item)
        {
            return item != null && slot >= 0 && slot < Size;
        }
    }
}
