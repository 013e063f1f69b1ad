// Stand-in for the Unity engine: Renderer and Material, plain holders of what the scripts set;
// nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material[] materials = new Material[0];
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public void SetTexture(string name, Texture value) => textures[name] = value;
    }
}
