// Stand-in for DOTween (DG.Tweening): the shortcut tweens the game calls, moving their targets over game
// time with easing and loops, killed by target, calling OnComplete once at the end.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>OutQuad is the default.</summary>
    public enum Ease { OutQuad, Linear, OutElastic }

    /// <summary>
    /// Only Yoyo is defined here; DOTween's LoopType also has Restart and Incremental.
    /// </summary>
    public enum LoopType { Yoyo }

    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();

        readonly object target;
        readonly float duration;
        readonly Action<float> apply;
        float elapsed;
        Ease ease;
        int loops = 1;
        LoopType loopType;
        Action onComplete;

        /// <summary>apply sets the target at an eased progress, 0 at the start value and 1 at the end.</summary>
        internal Tween(object target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            running.Add(this);
        }

        public Tween SetEase(Ease value) { ease = value; return this; }

        /// <summary>-1 loops for ever.</summary>
        public Tween SetLoops(int count, LoopType type) { loops = count; loopType = type; return this; }

        public Tween OnComplete(Action action) { onComplete = action; return this; }

        internal static void KillAll() => running.Clear();

        internal static void Kill(object target) => running.RemoveAll(t => t.target == target);

        internal static void UpdateAll(float dt)
        {
            foreach (Tween t in running.ToArray())
            {
                if (!running.Contains(t)) continue;
                if (t.target is UnityEngine.Object o && !o) { running.Remove(t); continue; }
                t.elapsed += dt;
                int loop = (int)(t.elapsed / t.duration);
                bool done = t.loops >= 0 && t.elapsed >= t.duration * t.loops;
                float progress = done ? 1f : t.elapsed / t.duration - loop;
                if (t.loopType == LoopType.Yoyo && (done ? t.loops - 1 : loop) % 2 == 1) progress = 1f - progress;
                t.apply(Eased(t.ease, progress));
                if (!done) continue;
                running.Remove(t);
                t.onComplete?.Invoke();
            }
        }

        static float Eased(Ease ease, float x)
        {
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.OutElastic:
                    return x <= 0 || x >= 1 ? x : (float)(Math.Pow(2, -10 * x) * Math.Sin((x * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                default: return x * (2 - x);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOLocalMove(this Transform t, Vector3 end, float duration)
        {
            Vector3 start = t.localPosition;
            return new Tween(t, duration, k => t.localPosition = start + (end - start) * k);
        }

        public static Tween DOLocalMoveX(this Transform t, float end, float duration)
        {
            float start = t.localPosition.x;
            return new Tween(t, duration, k => t.localPosition = new Vector3(start + (end - start) * k, t.localPosition.y, t.localPosition.z));
        }

        public static Tween DOLocalMoveY(this Transform t, float end, float duration)
        {
            float start = t.localPosition.y;
            return new Tween(t, duration, k => t.localPosition = new Vector3(t.localPosition.x, start + (end - start) * k, t.localPosition.z));
        }

        /// <summary>
        /// This stub moves localPosition.x, while DOTween's DOAnchorPosX tweens the RectTransform's
        /// anchoredPosition.
        /// </summary>
        public static Tween DOAnchorPosX(this RectTransform t, float end, float duration) => t.DOLocalMoveX(end, duration);

        /// <summary>
        /// This stub moves localPosition.y, while DOTween's DOAnchorPosY tweens anchoredPosition.
        /// </summary>
        public static Tween DOAnchorPosY(this RectTransform t, float end, float duration) => t.DOLocalMoveY(end, duration);

        public static Tween DOScale(this Transform t, float end, float duration)
        {
            Vector3 start = t.localScale;
            return new Tween(t, duration, k => t.localScale = start + (new Vector3(end, end, end) - start) * k);
        }

        public static Tween DOScaleY(this Transform t, float end, float duration)
        {
            float start = t.localScale.y;
            return new Tween(t, duration, k => t.localScale = new Vector3(t.localScale.x, start + (end - start) * k, t.localScale.z));
        }

        public static Tween DOFade(this Image image, float end, float duration)
        {
            float start = image.color.a;
            return new Tween(image, duration, k => image.color = new Color(image.color.r, image.color.g, image.color.b, start + (end - start) * k));
        }

        /// <summary>Stops every tween on the target without completing it.</summary>
        public static void DOKill(this Component target) => Tween.Kill(target);
    }
}
