// Stand-in for the DOTween library: the tween shortcuts on Transform and Camera. Each takes its
// start value when it begins; punches and shakes swing about the start and end back on it.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut builds a Tweener that reads its start value when the tween begins and then
    /// sets the value for each eased progress.
    /// </summary>
    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float k) => a + (b - a) * k;

        // A swing that fades out and is back at 0 at k = 1.
        static float Swing(float k, int vibrato) => (float)Math.Sin(k * Math.PI * (vibrato + 1)) * (1f - k);

        // Per-axis angle change from start to end for the rotate mode.
        static Vector3 Turn(Vector3 start, Vector3 end, RotateMode mode)
        {
            if (mode == RotateMode.LocalAxisAdd) return end;
            Vector3 d = end - start;
            if (mode == RotateMode.Fast) d = new Vector3(Short(d.x), Short(d.y), Short(d.z));
            return d;
        }

        static float Short(float a) => ((a % 360f) + 540f) % 360f - 180f;

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(t, duration, () => from = t.localScale, k => t.localScale = Lerp(from, endValue, k));
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(Vector3.one * endValue, duration);
        }

        /// <summary>
        /// The elasticity argument is ignored here, unlike DOTween, which uses it to set how far
        /// the punch swings back past the start.
        /// </summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(t, duration, () => from = t.localScale, k => t.localScale = from + punch * Swing(k, vibrato));
        }

        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(t, duration, () => from = t.localPosition, k => t.localPosition = from + punch * Swing(k, vibrato));
        }

        /// <summary>
        /// snapping is ignored here; DOTween rounds the position to whole numbers when it is true.
        /// </summary>
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(t, duration, () => from = t.localPosition, k => t.localPosition = Lerp(from, endValue, k));
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(t, duration, () => from = t.localPosition.x, k =>
            {
                Vector3 p = t.localPosition;
                p.x = from + (endValue - from) * k;
                t.localPosition = p;
            });
        }

        /// <summary>
        /// snapping is ignored here, as in DOLocalMove.
        /// </summary>
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return new Tweener(t, duration, () => from = t.localPosition.y, k =>
            {
                Vector3 p = t.localPosition;
                p.y = from + (endValue - from) * k;
                t.localPosition = p;
            });
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(t, duration, () => from = t.position, k => t.position = Lerp(from, endValue, k));
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(t, duration, () => from = t.position.x, k =>
            {
                Vector3 p = t.position;
                p.x = from + (endValue - from) * k;
                t.position = p;
            });
        }

        // Fast turns the short way, FastBeyond360 goes the full difference, LocalAxisAdd adds the angles.
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = Vector3.zero, turn = Vector3.zero;
            return new Tweener(t, duration, () =>
            {
                from = t.localEulerAngles;
                turn = Turn(from, endValue, mode);
            }, k => t.localEulerAngles = from + turn * k);
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero, turn = Vector3.zero;
            return new Tweener(t, duration, () =>
            {
                from = t.eulerAngles;
                turn = Turn(from, endValue, RotateMode.Fast);
            }, k => t.eulerAngles = from + turn * k);
        }

        /// <summary>
        /// This stub swings every axis by one fixed sine and ignores randomness and fadeOut, unlike
        /// DOTween, which shakes in random directions.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(t, duration, () => from = t.localEulerAngles, k => t.localEulerAngles = from + strength * Swing(k, vibrato));
        }

        // A Catmull-Rom curve from the current local position through the points, timed by the
        // length of each stretch.
        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            Vector3[] p = new Vector3[path.Length + 1];
            float[] len = new float[path.Length];
            float total = 0f;
            return new Tweener(t, duration, () =>
            {
                p[0] = t.localPosition;
                path.CopyTo(p, 1);
                total = 0f;
                for (int i = 0; i < len.Length; i++) total += len[i] = Vector3.Distance(p[i], p[i + 1]);
            }, k =>
            {
                float d = k * total;
                int i = 0;
                while (i < len.Length - 1 && d > len[i]) d -= len[i++];
                float u = len[i] > 0f ? Math.Min(d / len[i], 1f) : 1f;
                Vector3 a = p[Math.Max(i - 1, 0)], b = p[i], c = p[i + 1], e = p[Math.Min(i + 2, p.Length - 1)];
                t.localPosition = 0.5f * (2f * b + (c - a) * u + (2f * a - 5f * b + 4f * c - e) * (u * u) + (3f * b - a - 3f * c + e) * (u * u * u));
            });
        }

        public static Tweener DOOrthoSize(this Camera cam, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(cam, duration, () => from = cam.orthographicSize, k => cam.orthographicSize = from + (endValue - from) * k);
        }
    }
}
