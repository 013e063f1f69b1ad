// Stand-in for the Unity engine: Vector2Int, a pair of ints set in the inspector.
namespace UnityEngine
{
    public struct Vector2Int
    {
        public int x, y;

        public Vector2Int(int x, int y) { this.x = x; this.y = y; }
    }
}
