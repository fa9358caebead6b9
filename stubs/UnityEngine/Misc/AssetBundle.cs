// Stand-in for the Unity engine: UnityEngine.AssetBundle and AssetBundleRequest. No bundle files are
// here: a bundle answers art (sprites, textures, sounds...) with a blank placeholder named after the
// asset, and anything else (a prefab) with null, as for an asset the bundle does not hold.
using System;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public Object LoadAsset(string name, Type type)
        {
            if (destroyed || type.IsAbstract || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type == typeof(Object)) return null;
            if (type.GetConstructor(Type.EmptyTypes) == null) return null;
            Object art = (Object)Activator.CreateInstance(type);
            art.name = name;
            return art;
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest request = new AssetBundleRequest(LoadAsset(name, type));
            request.Complete();
            return request;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset) { this.asset = asset; }

        public Object asset { get; private set; }
    }
}
