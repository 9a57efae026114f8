namespace zaltanix.corebase
{
    /// <summary>
    /// A real-money shop entry of the static data; sku names it in the store.
    /// </summary>
    public class InAppStaticModel
    {
        public string id;
        public string sku;
    }
}
