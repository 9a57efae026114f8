namespace zaltanix.corebase
{
    /// <summary>
    /// The game's tuned settings; the game's own subclass adds the fields.
    /// </summary>
    public class ConfigurationStaticModel
    {
    }
}
