namespace zaltanix.buildings
{
    /// <summary>
    /// A building template; resource_production holds the amount made per cycle and
    /// resource_storage the most it holds, at each level.
    /// </summary>
    public class BuildingStaticModel
    {
        public string id;
        public int[] resource_production;
        public int[] resource_storage;
    }
}
