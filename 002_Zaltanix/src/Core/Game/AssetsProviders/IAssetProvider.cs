namespace Zaltanix.Core.Game.AssetsProviders
{
    /// <summary>
    /// Gives the game's art and effects by name.
    /// </summary>
    public interface IAssetProvider
    {
        T ProvideResourceByName<T>(string name, bool loadAsync = false, CleanType cleanType = CleanType.None)
            where T : UnityEngine.Object;
    }
}
