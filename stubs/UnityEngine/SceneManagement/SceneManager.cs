// Stand-in for the Unity engine: SceneManager. Scenes are not files here: the player registers a
// builder per scene name (RegisterScene, stand-in only). A load happens at the end of the frame: every
// root object not kept with DontDestroyOnLoad is destroyed, then the builder makes the new scene.
// LoadSceneAsync is ready after two frames and waits at progress 0.9 while allowSceneActivation is
// false.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string activeScene = "";
        internal static string pendingLoad;
        internal static readonly List<AsyncOperation> pendingAsync = new List<AsyncOperation>();

        public static void RegisterScene(string name, Action build) => builders[name] = build;

        public static Scene GetActiveScene() => new Scene { name = activeScene };

        public static void LoadScene(string sceneName) => pendingLoad = sceneName;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { sceneName = sceneName };
            pendingAsync.Add(op);
            return op;
        }

        // End of frame: moves the first asynchronous load on, then makes a pending load.
        internal static void EndOfFrame()
        {
            if (pendingAsync.Count > 0)
            {
                AsyncOperation op = pendingAsync[0];
                op.frames++;
                op.progress = op.frames >= 2 ? 0.9f : 0.5f;
                if (op.frames >= 2 && op.allowSceneActivation)
                {
                    pendingAsync.RemoveAt(0);
                    Load(op.sceneName);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
            if (pendingLoad != null)
            {
                string name = pendingLoad;
                pendingLoad = null;
                Load(name);
            }
        }

        static void Load(string name)
        {
            if (!builders.TryGetValue(name, out Action build))
            {
                Console.Error.WriteLine("Scene '" + name + "' couldn't be loaded: no builder is registered for it");
                return;
            }
            foreach (GameObject go in Engine.Roots)
                if (!go.keepOnLoad) Engine.DestroyNow(go);
            activeScene = name;
            try { build(); }
            catch (Exception e) { Engine.Report(e, "scene " + name); }
        }

        internal static void Reset()
        {
            activeScene = "";
            pendingLoad = null;
            pendingAsync.Clear();
        }
    }
}
