// Replacement for the maker's CF framework: CF.AssetBundle.AssetBundleLoaderManager. The game's art is not here, so no bundle is downloaded: a load succeeds with a blank bundle (its art is blank placeholders).
using System.Collections;

namespace CF.AssetBundle
{
    public static class AssetBundleLoaderManager
    {
        // Reports OnStart at once, then on the next frame OnLoading (all loaded) and OnSuccess.
        public static AssetBundleLoader LoadAssetBundleFromCacheOrDownload(IAssetBundleLoadEvent listener, string url, int version)
        {
            AssetBundleLoader loader = new AssetBundleLoader(url, version);
            if (listener != null) listener.OnStart(loader);
            Runner.Run(Load(listener, loader));
            return loader;
        }

        static IEnumerator Load(IAssetBundleLoadEvent listener, AssetBundleLoader loader)
        {
            yield return null;
            loader.AssetBundle = new UnityEngine.AssetBundle { name = loader.Url };
            if (listener == null) yield break;
            listener.OnLoading(loader, 1f, 1f, UnityEngine.Time.deltaTime);
            listener.OnSuccess(loader);
        }
    }
}
