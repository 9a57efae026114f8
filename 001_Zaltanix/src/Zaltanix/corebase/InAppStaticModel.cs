namespace zaltanix.corebase
{
    /// <summary>
    /// A real-money shop entry of the static data; sku names it in the store, pseudoprice is the price shown
    /// until the store's own is known, amount1 what it gives.
    /// </summary>
    public class InAppStaticModel
    {
        public string id;
        public string sku;
        public string pseudoprice;
        public int amount1;
    }
}
