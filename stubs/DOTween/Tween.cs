// Stand-in for the DOTween library: Tween (the timing shared by tweens and sequences), Tweener (one
// value driven from its start to its end) and Sequence (tweens placed on one timeline). DOTween's
// runner steps every playing tween each frame by the game's delta time.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        internal object id;
        internal UnityEngine.Object target;
        internal float delay;
        internal float at; // start on the timeline of the sequence holding it
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onStart, onStepComplete, onComplete;
        internal bool active = true, playing = true, started;
        float elapsed;
        int completedLoops;

        // Length of one loop, delay excluded.
        internal abstract float length { get; }
        internal virtual void Startup() { }
        // Puts the target where it is at time p (0..length) of a loop.
        internal abstract void Goto(float p);
        // Puts the target back at the start of a loop.
        internal abstract void Rewind();

        // A tween on an object that has since been destroyed.
        internal bool TargetGone => (object)target != null && target == null;

        internal void Begin()
        {
            if (started) return;
            started = true;
            Startup();
            if (onStart != null) onStart();
        }

        internal void Step(float dt)
        {
            if (!playing) return;
            if (TargetGone) { Drop(); return; }
            elapsed += dt;
            if (elapsed < delay) return;
            Begin();
            float p = elapsed - delay;
            while (p >= length)
            {
                Goto(length);
                completedLoops++;
                if (onStepComplete != null) onStepComplete();
                if (!active) return;
                if (loops >= 0 && completedLoops >= loops || length <= 0f)
                {
                    Complete();
                    return;
                }
                p -= length;
                elapsed -= length;
                Rewind();
            }
            Goto(p);
        }

        // Ends the tween: OnComplete, then it is killed unless the callback restarted it.
        internal void Complete()
        {
            playing = false;
            if (onComplete != null) onComplete();
            if (!playing) Drop();
        }

        internal void Restart()
        {
            if (!active) return;
            if (started) Rewind();
            elapsed = 0f;
            completedLoops = 0;
            playing = true;
        }

        internal void Drop()
        {
            active = false;
            playing = false;
            DOTween.tweens.Remove(this);
        }
    }

    public class Tweener : Tween
    {
        readonly float duration;
        readonly Action startup;
        readonly Action<float> apply;

        // startup takes the start value when the tween begins; apply sets the value at eased
        // progress k (0 = start, 1 = end).
        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
            DOTween.Add(this);
        }

        internal override float length => duration;
        internal override void Startup() => startup();
        internal override void Goto(float p) => apply(Eased(duration > 0f ? p / duration : 1f));
        internal override void Rewind() { if (started) Goto(0f); }

        float Eased(float k)
        {
            float u = k - 1f;
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(k * Math.PI / 2);
                case Ease.InCubic: return k * k * k;
                case Ease.OutQuad: return k * (2f - k);
                case Ease.OutQuint: return u * u * u * u * u + 1f;
                case Ease.InBack: return k * k * (2.70158f * k - 1.70158f);
                case Ease.OutBack: return u * u * (2.70158f * u + 1.70158f) + 1f;
                case Ease.OutBounce:
                    if (k < 1f / 2.75f) return 7.5625f * k * k;
                    if (k < 2f / 2.75f) { k -= 1.5f / 2.75f; return 7.5625f * k * k + 0.75f; }
                    if (k < 2.5f / 2.75f) { k -= 2.25f / 2.75f; return 7.5625f * k * k + 0.9375f; }
                    k -= 2.625f / 2.75f;
                    return 7.5625f * k * k + 0.984375f;
                default: return k;
            }
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();
        float duration;
        float last = -1f; // timeline time of the previous Goto; -1 before the first

        internal Sequence() { DOTween.Add(this); }

        internal override float length => duration;

        // Places t on the timeline at time (plus its own delay); t is then run only by this sequence.
        internal void Place(float time, Tween t)
        {
            DOTween.tweens.Remove(t);
            t.at = time + t.delay;
            int i = children.Count;
            while (i > 0 && children[i - 1].at > t.at) i--;
            children.Insert(i, t);
            duration = Math.Max(duration, t.at + t.length);
        }

        // Moves every child whose span was crossed since the last time, in timeline order.
        internal override void Goto(float p)
        {
            foreach (Tween c in children)
            {
                float end = c.at + c.length;
                if (p < c.at || last >= end || c.TargetGone) continue;
                c.Begin();
                c.Goto(Math.Min(p - c.at, c.length));
                if (p >= end)
                {
                    if (c.onStepComplete != null) c.onStepComplete();
                    if (c.onComplete != null) c.onComplete();
                }
            }
            last = p;
        }

        // Later children first, so each target ends at the start value of its earliest tween.
        internal override void Rewind()
        {
            for (int i = children.Count - 1; i >= 0; i--)
                if (children[i].started && !children[i].TargetGone) children[i].Rewind();
            last = -1f;
        }
    }
}
