using zaltanix.corebase;
using UnityEngine;

namespace zaltanix.game.ui
{
    /// <summary>
    /// An item shown in an inventory slot; the slot and inventory widget it sits in are set by
    /// InventorySlotWidget.
    /// </summary>
    public class InventoryItemWidget : MonoBehaviour
    {
        public InventoryWidget inventoryWidget { get; private set; }
        public InventorySlotWidget slot { get; private set; }
        public Item item { get; private set; }

        public void SetInventoryWidget(InventoryWidget newInventoryWidget)
        {
            inventoryWidget = newInventoryWidget;
        }

        public void SetSlot(InventorySlotWidget newSlot)
        {
            slot = newSlot;
        }

        public void SetItem(Item newItem)
        {
            item = newItem;
        }
    }
}
