// Stand-in for DOTween (namespace DG.Tweening): only the DOLocalMoveY shortcut the game calls. The real
// library eases; this one moves linearly. Tweens advance once per frame, after the
// MonoBehaviour Updates, through a hook in the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tweener
    {
        // Advances by one frame; false once the tween is over and drops out.
        internal abstract bool Step(float deltaTime);
    }

    // Moves a transform's localPosition.y from its value at creation to the end value.
    internal sealed class LocalMoveYTweener : Tweener
    {
        readonly Transform target;
        readonly float from;
        readonly float to;
        readonly float duration;
        readonly bool snapping;
        float elapsed;

        internal LocalMoveYTweener(Transform target, float endValue, float duration, bool snapping)
        {
            this.target = target;
            from = target.localPosition.y;
            to = endValue;
            this.duration = duration;
            this.snapping = snapping;
        }

        internal override bool Step(float deltaTime)
        {
            // A destroyed target drops out silently.
            if (target == null) return false;
            elapsed += deltaTime;
            bool done = elapsed >= duration;
            float y = done ? to : from + (to - from) * (elapsed / duration);
            if (snapping) y = (float)Math.Round(y);
            Vector3 p = target.localPosition;
            target.localPosition = new Vector3(p.x, y, p.z);
            return !done;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            LocalMoveYTweener tween = new LocalMoveYTweener(target, endValue, duration, snapping);
            TweenManager.Add(tween);
            return tween;
        }
    }

    // Not the library's API: the running tweens, stepped by the engine's frame hook.
    internal static class TweenManager
    {
        static readonly List<Tweener> active = new List<Tweener>();
        static readonly Action step = Step;

        internal static void Add(Tweener tween)
        {
            active.Add(tween);
            // Registered once; checked on each add in case the engine's hooks were cleared.
            if (!Engine.frameHooks.Contains(step)) Engine.frameHooks.Add(step);
        }

        static void Step()
        {
            float deltaTime = Time.deltaTime;
            foreach (Tweener tween in active.ToArray())
            {
                if (!tween.Step(deltaTime)) active.Remove(tween);
            }
        }
    }
}
