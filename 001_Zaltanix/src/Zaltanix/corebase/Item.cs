/*
 * Joins an item template with the saved stack, both supplied through Init.
 */
using System.Collections.Generic;

namespace zaltanix.corebase
{
    /// <summary>
    /// An item the player holds, joining its template with its saved stack.
    /// </summary>
    public class Item
    {
        public ItemStaticModel Template { get; private set; }
        public ItemDynamicModel Data { get; private set; }

        /// <summary>
        /// Init has to run before any property is read, because until then Template and Data are
        /// null.
        /// </summary>
        public void Init(ItemStaticModel template, ItemDynamicModel data)
        {
            Template = template;
            Data = data;
        }

        /// <summary>
        /// Id comes from the saved stack, while Type, Categories and DescriptionKey come from the
        /// template.
        /// </summary>
        public string Id
        {
            get { return Data.id; }
        }

        public string Type
        {
            get { return Template.type; }
        }

        public IEnumerable<ItemCategory> Categories
        {
            get { return Template.categories; }
        }

        public string DescriptionKey
        {
            get { return Template.description; }
        }
    }
}
