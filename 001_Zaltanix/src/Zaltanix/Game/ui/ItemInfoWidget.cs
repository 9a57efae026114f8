/*
 * Panel that shows an item's id, type, categories and description key. SetItem must come before
 * Enable, which fills the labels from the item. Any left mouse press while the panel is active
 * hides it again.
 */
using zaltanix.corebase;
using System;
using UnityEngine;
using TMPro;
using System.Linq;
using System.Collections.Generic;


namespace zaltanix.game.ui
{
    public class ItemInfoWidget : MonoBehaviour
    {
        public Item item { get; private set; }

        public TMP_Text nameLabel;
        public TMP_Text typeLabel;
        public TMP_Text categoriesLabel;
        public TMP_Text descriptionLabel;

        public void SetItem(Item newItem)
        {
            item = newItem;
        }


        public void Enable()
        {
            gameObject.SetActive(true);

            nameLabel.text = item.Id;
            typeLabel.text = item.Type.ToString();
            // Categories are joined with a comma and space, so two categories A and B give "A, B".
            categoriesLabel.text = string.Join(", ", new List<ItemCategory>(item.Categories).ConvertAll(i => i.ToString()).ToArray());
            descriptionLabel.text = item.DescriptionKey;
        }


        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
                Disable();
        }


        public void Disable()
        {
            gameObject.SetActive(false);
        }


    }

}
