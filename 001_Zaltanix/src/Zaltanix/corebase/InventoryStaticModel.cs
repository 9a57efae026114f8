namespace zaltanix.corebase
{
    /// <summary>
    /// An inventory template of the static data.
    /// </summary>
    public class InventoryStaticModel
    {
        public string id;
        public int size;
    }
}
