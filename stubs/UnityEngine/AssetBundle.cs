// Stand-in for the Unity engine: AssetBundle. The game's art is not here, so a bundle is only a name
// and each asset loaded from it is a blank placeholder of the type asked for: a GameObject is a new
// inactive object named after the asset, any other asset a new empty one of that name.
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path) => new AssetBundle { name = System.IO.Path.GetFileName(path) };

        public T LoadAsset<T>(string name) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
            {
                var go = new GameObject(name);
                go.SetActive(false);
                return go as T;
            }
            T asset = typeof(T) == typeof(Texture2D) ? new Texture2D(2, 2) as T : System.Activator.CreateInstance<T>();
            asset.name = name;
            return asset;
        }
    }
}
