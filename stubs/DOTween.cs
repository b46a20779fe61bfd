// Stand-in for DG.Tweening (DOTween): a small tween library on the stand-in frame loop. Each tween
// moves its value linearly over its duration, then runs OnUpdate and OnComplete; only the DO... calls
// that the scripts make are here.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    /// <summary>
    /// Only two ease values exist here and SetEase ignores whichever is passed, whereas DOTween
    /// offers many ease curves and applies the one set.
    /// </summary>
    public enum Ease { Linear, OutCubic }

    public class Tweener
    {
        internal static List<Tweener> active = new List<Tweener>();
        internal Component target;
        internal bool paused;
        float duration, elapsed;
        Action<float> apply;
        TweenCallback onUpdate, onComplete;

        internal static Tweener Start(Component target, float duration, Action<float> apply)
        {
            var t = new Tweener { target = target, duration = duration, apply = apply };
            active.Add(t);
            return t;
        }

        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
        public Tweener OnUpdate(TweenCallback action) { onUpdate = action; return this; }
        // Every tween here moves linearly.
        public Tweener SetEase(Ease ease) => this;

        internal static void UpdateAll(float deltaTime)
        {
            foreach (Tweener t in active.ToArray())
            {
                if (t.target is not null && t.target.destroyed)
                    active.Remove(t);
                if (t.paused || !active.Contains(t))
                    continue;
                t.elapsed += deltaTime;
                float k = t.elapsed >= t.duration - 0.0001f ? 1f : t.elapsed / t.duration;
                t.apply(k);
                t.onUpdate?.Invoke();
                if (k >= 1f)
                {
                    active.Remove(t);
                    t.onComplete?.Invoke();
                }
            }
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int start = getter();
            return Tweener.Start(null, duration, k => setter((int)Math.Round(start + (endValue - start) * k)));
        }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float k) => a + (b - a) * k;
        static Vector3 Lerp(Vector3 a, Vector3 b, float k) => new Vector3(Lerp(a.x, b.x, k), Lerp(a.y, b.y, k), Lerp(a.z, b.z, k));

        public static int DOKill(this Component target) => Tweener.active.RemoveAll(t => ReferenceEquals(t.target, target));
        public static int DOPause(this Component target) => SetPaused(target, true);
        public static int DOPlay(this Component target) => SetPaused(target, false);

        static int SetPaused(Component target, bool paused)
        {
            List<Tweener> tweens = Tweener.active.FindAll(t => ReferenceEquals(t.target, target));
            tweens.ForEach(t => t.paused = paused);
            return tweens.Count;
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            float start = t.localPosition.x;
            return Tweener.Start(t, duration, k => t.localPosition.x = Lerp(start, endValue, k));
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
        {
            float start = t.position.x;
            return Tweener.Start(t, duration, k => t.position = new Vector3(Lerp(start, endValue, k), t.position.y, t.position.z));
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 start = t.localPosition;
            return Tweener.Start(t, duration, k => t.localPosition = Lerp(start, endValue, k));
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 start = t.localScale;
            return Tweener.Start(t, duration, k => t.localScale = Lerp(start, endValue, k));
        }

        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            float start = t.localScale.y;
            return Tweener.Start(t, duration, k => t.localScale.y = Lerp(start, endValue, k));
        }

        // A shake ends where it began, so the stand-in only takes its time.
        public static Tweener DOShakeRotation(this Transform t, float duration, float strength, int vibrato, float randomness) =>
            Tweener.Start(t, duration, k => { });

        public static Tweener DOLocalRotateQuaternion(this Transform t, Quaternion endValue, float duration)
        {
            Quaternion s = t.localRotation;
            return Tweener.Start(t, duration, k => t.localRotation = new Quaternion(Lerp(s.x, endValue.x, k), Lerp(s.y, endValue.y, k), Lerp(s.z, endValue.z, k), Lerp(s.w, endValue.w, k)));
        }

        public static Tweener DOFillAmount(this Image image, float endValue, float duration)
        {
            float start = image.fillAmount;
            return Tweener.Start(image, duration, k => image.fillAmount = Lerp(start, endValue, k));
        }
    }
}
