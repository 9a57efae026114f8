namespace zaltanix.buildings
{
    /// <summary>
    /// A building the player holds, as saved.
    /// </summary>
    public class BuildingDynamicModel
    {
        public string id;
        public string templateId;
        public int level;
        public int lastProductionTime;
    }
}
