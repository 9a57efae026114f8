namespace zaltanix.corebase
{
    /// <summary>
    /// A gacha table of the static data.
    /// </summary>
    public class GachaSpinStaticModel
    {
        public string id;
    }
}
