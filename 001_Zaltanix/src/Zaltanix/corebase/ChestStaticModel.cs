namespace zaltanix.corebase
{
    /// <summary>
    /// A chest template: which gacha it opens.
    /// </summary>
    public class ChestStaticModel
    {
        public string id;
        public string gacha;
    }
}
