namespace zaltanix.resources
{
    /// <summary>
    /// A resource of the static data (gold, gems...); premium ones are bought with real money.
    /// </summary>
    public class ResourceStaticModel
    {
        public string id;
        public bool premium;
    }
}
