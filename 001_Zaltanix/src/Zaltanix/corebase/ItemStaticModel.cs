namespace zaltanix.corebase
{
    /// <summary>
    /// An item template of the static data.
    /// </summary>
    public class ItemStaticModel
    {
        public string id;
    }
}
