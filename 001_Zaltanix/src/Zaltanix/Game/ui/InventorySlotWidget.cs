/*
 * One slot of an inventory UI, holding its InventoryWidget, its slot index and the item widget
 * shown in it. Whenever the slot data or the item changes, the slot passes the inventory widget on
 * to the item widget, and SetItem also tells the item widget which slot holds it. InventoryWidget
 * assigns slot data when it builds or adds slots. SetItem and SwapItems move item widgets between
 * slots, and CanStoreItem asks the inventory model whether an item fits at this slot index.
 */
using zaltanix.corebase;
using UnityEngine;
using UnityEngine.EventSystems;


namespace zaltanix.game.ui
{
    public class InventorySlotWidget : MonoBehaviour
    {
        public InventoryItemWidget itemWidget;


        #region Public Properties

        // ---------------------------------------------------------------------------------
        public InventoryWidget inventoryWidget { get; private set; }


        // ---------------------------------------------------------------------------------
        public int slotId { get; private set; }

        #endregion


        #region Public Methods

        public void Enable()
        {
            gameObject.SetActive(true);
        }


        public void Disable()
        {
            gameObject.SetActive(false);
            // Disabling resets the slot to index -1 with no inventory, and drops its item
            // reference without destroying the item object.
            SetSlotData(null, -1);
            SetItem(null);
        }


        // ---------------------------------------------------------------------------------
        public void SetSlotData(InventoryWidget newInventoryWidget, int newSlotIndex)
        {
            inventoryWidget = newInventoryWidget;
            slotId = newSlotIndex;

            if (itemWidget != null)
            {
                itemWidget.SetInventoryWidget(inventoryWidget);
            }
        }
        // ---------------------------------------------------------------------------------
        public void SetItem(InventoryItemWidget newItem)
        {
            itemWidget = newItem;
            if (itemWidget != null)
            {
                // The inventory widget must be set before SetSlot, so that the item widget is
                // linked to both when it learns its slot.
                itemWidget.SetInventoryWidget(inventoryWidget);
                itemWidget.SetSlot(this);
            }
        }


        // ---------------------------------------------------------------------------------
        public void SwapItems(InventorySlotWidget otherSlot)
        {
            // The current item is saved first because SetItem overwrites itemWidget. Swapping with
            // an empty slot moves the item over and leaves this slot empty.
            InventoryItemWidget auxItemWidget = itemWidget;
            SetItem(otherSlot.itemWidget);
            otherSlot.SetItem(auxItemWidget);
        }


        // ---------------------------------------------------------------------------------
        public bool CanStoreItem(Item item)
        {
            // Needs slot data set first; after Disable, inventoryWidget is null.
            return inventoryWidget.inventory.IsValidSlot(slotId, item);
        }

        #endregion

    }
}
