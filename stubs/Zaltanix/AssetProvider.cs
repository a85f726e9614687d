// Stand-in for the maker's framework (Zaltanix.Core asset provider): loads art by name through Resources.
using UnityEngine;

namespace Zaltanix.Core.Game.AssetsProviders
{
    public interface IAssetProvider
    {
        T ProvideResourceByName<T>(string name, bool logMissing = true) where T : Object;
    }

    public class AssetProvider : IAssetProvider
    {
        public T ProvideResourceByName<T>(string name, bool logMissing = true) where T : Object
        {
            T asset = Resources.Load<T>(name);
            if (asset == null && logMissing)
            {
                Debug.LogWarning("Asset not found: " + name);
            }
            return asset;
        }
    }
}
