// Stand-in for the Unity engine: AssetBundle. The game's art is not here, so a bundle is only a name
// and each asset loaded from it is a blank placeholder of the type asked for: a GameObject is a new
// object named after the asset, kept (as a prefab is, outside the scene) under an inactive holder
// that survives scene loads, so it never runs but its copies do; any other asset a new empty one.
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static Transform holder;

        public static AssetBundle LoadFromFile(string path) => new AssetBundle { name = System.IO.Path.GetFileName(path) };

        public T LoadAsset<T>(string name) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
            {
                if (holder == null)
                {
                    holder = new GameObject("AssetBundle assets").transform;
                    holder.gameObject.SetActive(false);
                    DontDestroyOnLoad(holder.gameObject);
                }
                var go = new GameObject(name);
                go.transform.SetParent(holder, false);
                return go as T;
            }
            T asset = typeof(T) == typeof(Texture2D) ? new Texture2D(2, 2) as T : System.Activator.CreateInstance<T>();
            asset.name = name;
            return asset;
        }
    }
}
