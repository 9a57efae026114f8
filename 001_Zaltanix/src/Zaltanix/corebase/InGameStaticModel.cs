namespace zaltanix.corebase
{
    /// <summary>
    /// A shop entry bought with in-game currency: amount is its price, amount_result what it gives, gacha the
    /// gacha it opens, if any.
    /// </summary>
    public class InGameStaticModel
    {
        public string id;
        public int amount;
        public int amount_result;
        public string gacha;
    }
}
