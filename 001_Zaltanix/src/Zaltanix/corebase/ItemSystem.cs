namespace zaltanix.corebase
{
    /// <summary>
    /// The shared item service DIItemInstaller binds; its callers hold it but call nothing on it yet.
    /// </summary>
    public class ItemSystem
    {
    }
}
