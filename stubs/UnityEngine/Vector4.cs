// Stand-in for the Unity engine: Vector4, four floats (a panel's clip region).
namespace UnityEngine
{
    public struct Vector4
    {
        public float x, y, z, w;
    }
}
