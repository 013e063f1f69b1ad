// Stand-in for the Unity engine: Gizmos, the editor's scene drawing; nothing is drawn here.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
