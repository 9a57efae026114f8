namespace zaltanix.corebase
{
    /// <summary>
    /// An item template of the static data: its type, categories and the localisation key of its
    /// description.
    /// </summary>
    public class ItemStaticModel
    {
        public string id;
        public string type;
        public ItemCategory[] categories = new ItemCategory[0];
        public string description;
    }
}
