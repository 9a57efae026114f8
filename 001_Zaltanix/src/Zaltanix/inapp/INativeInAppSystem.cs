using System.Collections.Generic;

namespace zaltanix.inapp
{
    /// <summary>
    /// The store's prices by sku, once loaded.
    /// </summary>
    public interface INativeInAppSystem
    {
        bool areNativeInAppsLoaded { get; }

        Dictionary<string, NativeInApp> nativeInApps { get; }
    }
}
