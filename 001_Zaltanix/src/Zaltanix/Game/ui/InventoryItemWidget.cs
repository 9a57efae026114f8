/*
 * Shows one item inside an inventory slot and opens its details on a tap. The owner sets the item,
 * the inventory widget and the slot before any click arrives.
 */
using zaltanix.corebase;
using UnityEngine;
using UnityEngine.EventSystems;


namespace zaltanix.game.ui
{
    /// <summary>
    /// The item shown in an inventory slot. A tap opens its details in the inventory's info
    /// widget.
    /// </summary>
    public class InventoryItemWidget : MonoBehaviour, IPointerClickHandler
    {
        public Item item { get; private set; }

        public InventoryWidget inventoryWidget { get; private set; }

        public InventorySlotWidget slotWidget { get; private set; }

        public void SetItem(Item newItem)
        {
            item = newItem;
        }

        public void SetInventoryWidget(InventoryWidget newInventoryWidget)
        {
            inventoryWidget = newInventoryWidget;
        }

        public void SetSlot(InventorySlotWidget newSlotWidget)
        {
            slotWidget = newSlotWidget;
            // Passing false keeps the local position, rotation and scale, so the widget takes the
            // slot's layout instead of its old world placement.
            transform.SetParent(slotWidget.transform, false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Needs SetItem and SetInventoryWidget to have run first; the info widget is filled
            // before it is enabled.
            inventoryWidget.itemInfoWidget.SetItem(item);
            inventoryWidget.itemInfoWidget.Enable();
        }
    }
}
