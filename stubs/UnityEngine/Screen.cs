// Stand-in for the Unity engine: Screen, a portrait phone screen of fixed size.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }
}
