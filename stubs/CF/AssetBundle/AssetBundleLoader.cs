// Replacement for the maker's CF framework: CF.AssetBundle.AssetBundleLoader, one bundle load and its result.
namespace CF.AssetBundle
{
    public class AssetBundleLoader
    {
        public AssetBundleLoader(string url, int version)
        {
            Url = url;
            Version = version;
        }

        public string Url { get; private set; }
        public int Version { get; private set; }

        // The loaded bundle; null until the load succeeds.
        public UnityEngine.AssetBundle AssetBundle { get; internal set; }
    }
}
