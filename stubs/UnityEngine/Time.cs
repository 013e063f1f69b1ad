// Stand-in for the Unity engine: Time, virtual time. Each frame of the player loop (Engine.Frame)
// advances it by a fixed step (1/Application.targetFrameRate, or 1/30 s), scaled by timeScale;
// inside FixedUpdate deltaTime and time are the physics step's.
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;

        internal static double now, fixedNow, unscaledNow;
        internal static float frameDelta;
        internal static bool inFixedStep;

        public static float time => (float)(inFixedStep ? fixedNow : now);
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        internal static int frameCount;
    }
}
