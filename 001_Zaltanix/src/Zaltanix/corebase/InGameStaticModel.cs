namespace zaltanix.corebase
{
    /// <summary>
    /// A shop entry bought with in-game currency.
    /// </summary>
    public class InGameStaticModel
    {
        public string id;
        public int amount;
    }
}
