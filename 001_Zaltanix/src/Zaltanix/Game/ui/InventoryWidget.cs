/*
 * Displays an Inventory model as a grid of slot widgets under slotsContainer. The first time
 * Enable runs, it collects the slots already placed in the container and resolves the ItemSystem
 * from the project container; on every run it hides the info panel and refreshes. RefreshSlots
 * trims or adds slot widgets until their count equals inventory.Size, then puts an item widget,
 * reused when possible, into every slot that holds an item. SetInventory must be called before
 * Enable, because refreshing reads inventory.
 */
using System.Collections.Generic;
using zaltanix.corebase;
using UnityEngine;
using Zenject;


namespace zaltanix.game.ui
{
    public class InventoryWidget : MonoBehaviour
    {
        public List<InventorySlotWidget> slotWidgets { get; private set; }

        public RectTransform draggingItemTransform;

        public Transform slotsContainer;
        public GameObject slotPrefab;

        public GameObject itemPrefab;

        public ItemInfoWidget itemInfoWidget;

        public Inventory inventory { get; private set; }

        public ItemSystem itemSystem { get; private set; }

        public void SetInventory(Inventory newInventory)
        {
            inventory = newInventory;
        }

        public void Enable()
        {
            gameObject.SetActive(true);

            // slotWidgets stays null until the first Enable, so the children are scanned only once
            // and later enables only refresh.
            if (slotWidgets == null)
            {
                itemSystem = ProjectContext.Instance.Container.Resolve<ItemSystem>();

                int slotCount = slotsContainer.childCount;

                slotWidgets = new List<InventorySlotWidget>(slotCount);

                for (int i = 0; i < slotCount; i++)
                {
                    Transform slot = slotsContainer.GetChild(i);
                    // Every child of slotsContainer must carry an InventorySlotWidget; otherwise
                    // SetSlotData is called on null.
                    InventorySlotWidget slotWidget = slot.GetComponent<InventorySlotWidget>();
                    slotWidget.SetSlotData(this, i);

                    slotWidgets.Add(slotWidget);
                }
            }

            itemInfoWidget.Disable();

            Refresh();
        }


        public void Disable()
        {
            gameObject.SetActive(false);
        }


        public void Refresh()
        {
            RefreshSlots();
        }


        void RefreshSlots()
        {
            // remove excedent widgets
            for (int i = slotWidgets.Count - 1; i >= inventory.Size; i--)
            {
                InventorySlotWidget slotWidget = slotWidgets[i];
                if (slotWidget.itemWidget != null)
                {
                    Destroy(slotWidget.itemWidget.gameObject);
                }
                slotWidget.Disable();
                Destroy(slotWidget.gameObject);

                slotWidgets.RemoveAt(i);
            }

            // add missing widgets
            for (int i = slotWidgets.Count; i < inventory.Size; i++)
            {
                InventorySlotWidget slotWidget = Instantiate(slotPrefab).GetComponent<InventorySlotWidget>();
                Transform slot = slotWidget.transform;
                // SetParent keeps the world scale by default, so the local scale is reset to one
                // afterwards.
                slot.SetParent(slotsContainer);
                slot.localScale = Vector3.one;
                slotWidget.SetSlotData(this, i);

                slotWidgets.Add(slotWidget);
            }


            // At this point slotWidgets.Count equals inventory.Size, so every index here has a
            // slot widget.
            for (int i = 0; i < inventory.Size; i++)
            {
                InventorySlotWidget slotWidget = slotWidgets[i];

                // Empty positions lose their item object, and their slot stays empty and active.
                if (i >= inventory.Size || inventory.GetItemBySlotPosition(i) == null)
                {
                    if (slotWidget.itemWidget != null)
                    {
                        Destroy(slotWidget.itemWidget.gameObject);
                    }
                    slotWidget.SetItem(null);

                    slotWidget.Enable();
                    continue;
                }


                Item item = inventory.GetItemBySlotPosition(i);


                InventoryItemWidget itemWidget = null;
                // The slot's existing item widget is reused, and a new one is made from itemPrefab
                // only when the slot had none.
                if (slotWidget.itemWidget == null)
                {
                    itemWidget = Instantiate(itemPrefab).GetComponent<InventoryItemWidget>();
                }
                else
                {
                    itemWidget = slotWidget.itemWidget;
                }

                itemWidget.SetItem(item);
                slotWidget.SetItem(itemWidget);


                slotWidget.Enable();
            }
        }
    }

}
