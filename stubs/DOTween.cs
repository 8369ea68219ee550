// Stand-in for DOTween (DG.Tweening): tweens move their value over the frames with their ease and call
// OnComplete at the end; DOKill stops those of a target.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening {
    public enum Ease {
        OutQuad,
        OutQuart,
    }

    public class Tween {
        internal object target;
        internal float duration, elapsed;
        internal Action<float> apply;
        internal Ease ease;
        internal Action onComplete;

        public Tween SetEase(Ease e) { ease = e; return this; }
        public Tween OnComplete(Action action) { onComplete = action; return this; }

        internal float Eased(float t) => ease == Ease.OutQuart ? 1 - (float)Math.Pow(1 - t, 4) : 1 - (1 - t) * (1 - t);
    }

    public static class DOTween {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static Tween To(object target, Action<float> apply, float duration) {
            var tween = new Tween { target = target, apply = apply, duration = duration };
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime) {
            foreach (var tween in tweens.ToList()) {
                if (!tweens.Contains(tween)) continue;
                if (tween.target is UnityEngine.Object o && !o) {
                    tweens.Remove(tween);
                    continue;
                }
                tween.elapsed += deltaTime;
                var t = tween.duration <= 0 ? 1 : Math.Min(1, tween.elapsed / tween.duration);
                tween.apply(tween.Eased(t));
                if (t < 1) continue;
                tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions {
        public static Tween DOFade(this CanvasGroup target, float endValue, float duration) {
            var start = target.alpha;
            return DOTween.To(target, t => target.alpha = start + (endValue - start) * t, duration);
        }

        public static Tween DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) {
            var start = target.anchoredPosition;
            return DOTween.To(target, t => target.anchoredPosition = start + (endValue - start) * t, duration);
        }

        public static int DOKill(this Component target) => DOTween.tweens.RemoveAll(t => ReferenceEquals(t.target, target));
    }
}
