// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions and the UI module's
// ShortcutExtensions46): each starts a live tween on its target (see DOTween.cs).
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Add<Vector3, Vector3, VectorOptions>(target, duration,
                () => { start = target.localPosition; return Vector3.Distance(start, endValue); },
                t => target.localPosition = Snap(Vector3.Lerp(start, endValue, t), snapping));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Add<Vector3, Vector3, VectorOptions>(target, duration,
                () => { start = target.position; return Vector3.Distance(start, endValue); },
                t => target.position = Snap(Vector3.Lerp(start, endValue, t), snapping));
        }

        /// <summary>Fast mode: each angle turns the shortest way to the end angle.</summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero;
            Vector3 turn = Vector3.zero;
            return DOTween.Add<Quaternion, Vector3, QuaternionOptions>(target, duration,
                () =>
                {
                    start = target.localEulerAngles;
                    turn = new Vector3(Shortest(endValue.x - start.x), Shortest(endValue.y - start.y), Shortest(endValue.z - start.z));
                    return Vector3.Distance(Vector3.zero, turn);
                },
                t => target.localEulerAngles = t >= 1f ? endValue : start + turn * t);
        }

        /// <summary>Moves the world position from where it is through the waypoints in order.</summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // pathType, pathMode, resolution and gizmoColor go unused, so every path here is
            // straight segments and no gizmo is drawn; DOTween can also build curved paths, and
            // draws the path in the editor in gizmoColor.
            Path p = null;
            return DOTween.Add<Vector3, Path, PathOptions>(target, duration,
                () => { p = new Path(target.position, path); return p.length; },
                t => target.position = p.At(t));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return DOTween.Add<Vector3, Vector3, VectorOptions>(target, duration,
                () => { start = target.localScale; return Vector3.Distance(start, endValue); },
                t => target.localScale = Vector3.Lerp(start, endValue, t));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
        {
            float start = 0;
            return DOTween.Add<Vector3, Vector3, VectorOptions>(target, duration,
                () => { start = target.localScale.y; return Math.Abs(endValue - start); },
                t =>
                {
                    Vector3 s = target.localScale;
                    s.y = start + (endValue - start) * t;
                    target.localScale = s;
                });
        }

        /// <summary>
        /// Swings the scale out by punch and back, about vibrato swings a second, fading to the start
        /// scale; elasticity (0..1) scales the swing past the start.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = Vector3.zero;
            // At least one swing is made here, while DOTween uses at least two and, for a duration
            // of 0 or less, logs a warning and returns null instead of making a tween.
            int swings = Math.Max(1, (int)(vibrato * duration));
            return DOTween.Add<Vector3, Vector3, VectorOptions>(target, duration,
                () => { start = target.localScale; return Vector3.Distance(Vector3.zero, punch); },
                t =>
                {
                    // The swing follows a sine curve with a linear fade, unlike DOTween, which
                    // chains straight moves through ever smaller punch offsets.
                    float wave = (float)Math.Sin(t * Math.PI * swings);
                    if (wave < 0)
                    {
                        wave *= elasticity;
                    }
                    target.localScale = t >= 1f ? start : start + punch * (wave * (1f - t));
                });
        }

        /// <summary>An angle difference brought to -180..180.</summary>
        static float Shortest(float a)
        {
            a %= 360f;
            if (a > 180f)
            {
                a -= 360f;
            }
            else if (a < -180f)
            {
                a += 360f;
            }
            return a;
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        }
    }

    public static class ShortcutExtensions46
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration)
        {
            return ToColor(target, duration, c => endValue);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration)
        {
            return ToColor(target, duration, c => new Color(c.r, c.g, c.b, endValue));
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Text target, float endValue, float duration)
        {
            return ToColor(target, duration, c => new Color(c.r, c.g, c.b, endValue));
        }

        /// <summary>Tweens a Graphic's colour from its start colour to end(start).</summary>
        static TweenerCore<Color, Color, ColorOptions> ToColor(Graphic target, float duration, Func<Color, Color> end)
        {
            Color start = default(Color);
            Color to = default(Color);
            return DOTween.Add<Color, Color, ColorOptions>(target, duration,
                () =>
                {
                    start = target.color;
                    to = end(start);
                    float dr = to.r - start.r, dg = to.g - start.g, db = to.b - start.b, da = to.a - start.a;
                    return (float)Math.Sqrt(dr * dr + dg * dg + db * db + da * da);
                },
                t => target.color = Color.Lerp(start, to, t));
        }
    }
}
