namespace Zaltanix.Core.Game.AssetsProviders
{
    /// <summary>
    /// When a provided asset may be released: never, or after the scene it was asked for.
    /// </summary>
    public enum CleanType
    {
        None,
        AfterScene,
        DONTCLEAN
    }
}
