using UnityEngine;

namespace Zaltanix.Core.Game.AssetsProviders
{
    /// <summary>
    /// Loads assets by name from Resources. A component comes from a prefab, so the caller gets its
    /// own instance in the scene.
    /// </summary>
    public class ResourcesAssetProvider : IAssetProvider
    {
        public T ProvideResourceByName<T>(string name, bool loadAsync = false, CleanType cleanType = CleanType.None)
            where T : Object
        {
            var asset = Resources.Load<T>(name);
            return asset is Component ? Object.Instantiate(asset) : asset;
        }
    }
}
