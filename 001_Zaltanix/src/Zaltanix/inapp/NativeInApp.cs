namespace zaltanix.inapp
{
    /// <summary>
    /// A product's price as the platform's store shows it.
    /// </summary>
    public class NativeInApp
    {
        public string currencySymbol;
        public string price;
        public float priceValue;
    }
}
