namespace zaltanix.corebase
{
    /// <summary>
    /// One row of the leveling table of the static data.
    /// </summary>
    public class LevelingStaticModel
    {
        public string id;
    }
}
