namespace zaltanix.corebase
{
    /// <summary>
    /// An item stack the player holds.
    /// </summary>
    public class ItemDynamicModel
    {
        public string id;
        public string templateId;
        public int quantity;
    }
}
