// Stand-in for DOTween's core (DG.Tweening and its Core, PathCore and Options namespaces): the tween
// types the shortcuts return, the settings the project chains on them, and the list of live tweens
// that the engine loop advances once a frame through DOTween.ManualUpdate. Easing is linear.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>Only Fast (shortest way round) is used.</summary>
    public enum RotateMode { Fast }

    public enum PathType { Linear }

    public enum PathMode { Full3D }

    /// <summary>
    /// A tween waits its delay, then reads its start value from the target and moves the target to
    /// the end value over its duration (or at its speed when speed based).
    /// </summary>
    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal bool speedBased;
        internal bool started;
        internal bool killed;
        internal TweenCallback onComplete;
        /// <summary>Reads the start value; returns the distance to cover (for speed based tweens).</summary>
        internal Func<float> begin;
        /// <summary>Sets the target at progress 0..1.</summary>
        internal Action<float> apply;

        void Begin()
        {
            started = true;
            float distance = begin();
            if (speedBased)
            {
                duration = duration > 0 ? distance / duration : 0;
            }
        }

        /// <summary>Advances by dt seconds; true when the end is reached.</summary>
        internal bool Step(float dt)
        {
            elapsed += dt;
            if (elapsed < delay)
            {
                return false;
            }
            if (!started)
            {
                Begin();
            }
            float t = duration > 0 ? Math.Min(1f, (elapsed - delay) / duration) : 1f;
            apply(t);
            return t >= 1f;
        }

        /// <summary>Jumps to the end and calls OnComplete.</summary>
        internal void Complete()
        {
            if (!started)
            {
                Begin();
            }
            apply(1f);
            Finish();
        }

        internal void Finish()
        {
            killed = true;
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    public abstract class Tweener : Tween
    {
    }

    public static class DOTween
    {
        static readonly List<Tween> live = new List<Tween>();

        internal static TweenerCore<T1, T2, TPlugOptions> Add<T1, T2, TPlugOptions>(UnityEngine.Object target, float duration, Func<float> begin, Action<float> apply) where TPlugOptions : struct
        {
            TweenerCore<T1, T2, TPlugOptions> t = new TweenerCore<T1, T2, TPlugOptions>();
            t.target = target;
            t.duration = duration;
            t.begin = begin;
            t.apply = apply;
            live.Add(t);
            return t;
        }

        /// <summary>
        /// Called by the engine loop once a frame with scaled and unscaled frame time; tweens use the
        /// scaled time. Tweens whose target was destroyed are dropped silently. Errors inside a
        /// tween or its callback are logged as warnings and end that tween, as DOTween's safe mode does.
        /// </summary>
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in live.ToArray())
            {
                if (t.killed)
                {
                    continue;
                }
                if (t.target == null)
                {
                    t.killed = true;
                    continue;
                }
                try
                {
                    if (t.Step(deltaTime))
                    {
                        t.Finish();
                    }
                }
                catch (Exception e)
                {
                    t.killed = true;
                    Debug.LogWarning("DOTween: an error inside a tween was taken care of: " + e.Message);
                }
            }
            live.RemoveAll(t => t.killed);
        }

        /// <summary>Kills the live tweens on target, completing them first when complete is set.</summary>
        internal static int Kill(UnityEngine.Object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in live.ToArray())
            {
                if (t.killed || !ReferenceEquals(t.target, target))
                {
                    continue;
                }
                count++;
                if (complete)
                {
                    t.Complete();
                }
                t.killed = true;
            }
            return count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Has effect only before the tween starts, as in DOTween.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.started)
            {
                t.delay = delay;
            }
            return t;
        }

        /// <summary>The duration becomes a speed in units (or degrees) per second.</summary>
        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            if (!t.started)
            {
                t.speedBased = true;
            }
            return t;
        }
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal TweenerCore()
        {
        }
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>A linear path from the start position through the waypoints.</summary>
    public class Path
    {
        readonly Vector3[] points;
        readonly float[] ends;
        internal readonly float length;

        internal Path(Vector3 from, Vector3[] waypoints)
        {
            int n = waypoints == null ? 0 : waypoints.Length;
            points = new Vector3[n + 1];
            ends = new float[n + 1];
            points[0] = from;
            for (int i = 1; i <= n; i++)
            {
                points[i] = waypoints[i - 1];
                length += Vector3.Distance(points[i - 1], points[i]);
                ends[i] = length;
            }
        }

        /// <summary>The point at progress t (0..1) of the length.</summary>
        internal Vector3 At(float t)
        {
            float d = t * length;
            for (int i = 1; i < points.Length; i++)
            {
                float segment = ends[i] - ends[i - 1];
                if (d <= ends[i] && segment > 0)
                {
                    return Vector3.Lerp(points[i - 1], points[i], (d - ends[i - 1]) / segment);
                }
            }
            return points[points.Length - 1];
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
    }

    public struct QuaternionOptions
    {
    }

    public struct PathOptions
    {
    }

    public struct ColorOptions
    {
    }
}
