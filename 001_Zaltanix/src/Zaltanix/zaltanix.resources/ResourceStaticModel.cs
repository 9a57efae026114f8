namespace zaltanix.resources
{
    /// <summary>
    /// A resource of the static data (gold, gems...); premium ones are bought with real money.
    /// </summary>
    public class ResourceStaticModel
    {
        public string id;
        public bool premium;
        /// <summary>
        /// The premium resource it takes to get one unit of this one; 0 where it can't be bought so.
        /// </summary>
        public float premium_per_unit;
    }
}
