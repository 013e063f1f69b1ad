// Stand-in for the DOTween library: DOTween, which makes tweens and runs them all from one hidden
// object kept across scenes, whose Update steps them by Time.deltaTime.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenRunner runner;

        public static void Init(bool? recycleAllByDefault, bool? useSafeMode, LogBehaviour? logBehaviour)
        {
            StartRunner();
        }

        // A runner gone means the engine was reset: the tweens from before go with it.
        static void StartRunner()
        {
            if (runner != null) return;
            tweens.Clear();
            GameObject go = new GameObject("[DOTween]");
            Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<DOTweenRunner>();
        }

        internal static void Add(Tween t)
        {
            StartRunner();
            tweens.Add(t);
        }

        internal static void Update(float dt)
        {
            foreach (Tween t in tweens.ToArray())
                if (t.active) t.Step(dt);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(null, duration, () => from = getter(), k => setter(from + (endValue - from) * k));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int from = 0;
            return new Tweener(null, duration, () => from = getter(), k => setter((int)System.Math.Round(from + (endValue - from) * k)));
        }

        // Fades only the alpha; the colour keeps whatever rgb it has meanwhile.
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(null, duration, () => from = getter().a, k =>
            {
                Color c = getter();
                c.a = from + (endValue - from) * k;
                setter(c);
            });
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        // Kills every tween whose id or target is targetOrId.
        public static void Kill(object targetOrId)
        {
            foreach (Tween t in tweens.ToArray())
                if (Equals(t.id, targetOrId) || (object)t.target == targetOrId) t.Drop();
        }

        public static void KillAll()
        {
            foreach (Tween t in tweens.ToArray()) t.Drop();
        }
    }

    class DOTweenRunner : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
