namespace zaltanix.corebase
{
    /// <summary>
    /// A chest template: which gacha it opens, how long it takes to unlock (seconds) and how many
    /// seconds of unlocking one gem buys.
    /// </summary>
    public class ChestStaticModel
    {
        public string id;
        public string gacha;
        public int time_to_open;
        public int seconds_per_gem;
    }
}
