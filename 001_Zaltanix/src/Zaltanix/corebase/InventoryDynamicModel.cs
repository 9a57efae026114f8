namespace zaltanix.corebase
{
    /// <summary>
    /// An inventory the player holds: the item ids in its slots.
    /// </summary>
    public class InventoryDynamicModel
    {
        public string id;
        public string templateId;
        public string[] items = new string[0];
    }
}
