namespace zaltanix.buildings
{
    /// <summary>
    /// A building template; resource_production holds the amount made per cycle at each level.
    /// </summary>
    public class BuildingStaticModel
    {
        public string id;
        public int[] resource_production;
    }
}
