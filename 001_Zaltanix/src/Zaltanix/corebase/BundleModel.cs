namespace zaltanix.corebase
{
    /// <summary>
    /// A bundle of the static data.
    /// </summary>
    public class BundleModel
    {
        public string id;
    }
}
