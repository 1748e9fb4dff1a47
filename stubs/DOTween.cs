// Stand-in for DOTween (DG.Tweening), which needs the engine itself: a small working replacement
// with the members the game calls. Tweens move their values each frame on scaled time, from the
// value at their start to the end value, ticked from a hidden object of their own in the scene.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        OutQuad,
        OutBack,
        Linear
    }

    public class Tweener
    {
        internal object target;
        internal float duration;
        internal Action<float> apply;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true;
        internal bool playing = true;
        internal bool backwards;
        private float elapsed;
        private TweenCallback onComplete;

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>
        /// With false the tween is kept after it ends, so it can be played back.
        /// </summary>
        public Tweener SetAutoKill(bool autoKillOnCompletion)
        {
            autoKill = autoKillOnCompletion;
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>
        /// Moves the tween on; true when it is over and can be dropped.
        /// </summary>
        internal bool Tick(float seconds)
        {
            if (!playing)
            {
                return false;
            }
            elapsed = Math.Clamp(elapsed + (backwards ? -seconds : seconds), 0, duration);
            float t = duration > 0 ? elapsed / duration : 1;
            apply(ease == Ease.Linear ? t : ease == Ease.OutBack ? 1 + 2.70158f * MathF.Pow(t - 1, 3) + 1.70158f * MathF.Pow(t - 1, 2) : 1 - (1 - t) * (1 - t));
            if (backwards ? elapsed > 0 : elapsed < duration)
            {
                return false;
            }
            playing = false;
            if (!backwards)
            {
                onComplete?.Invoke();
            }
            return autoKill;
        }
    }

    internal class TweenTicker : MonoBehaviour
    {
        private static TweenTicker instance;
        internal readonly List<Tweener> tweens = new List<Tweener>();

        internal static TweenTicker Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("[DOTween]").AddComponent<TweenTicker>();
                }
                return instance;
            }
        }

        private void Update()
        {
            foreach (var tween in tweens.ToArray())
            {
                if ((tween.target is UnityEngine.Object target && target == null) || tween.Tick(Time.deltaTime))
                {
                    tweens.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        private static Tweener Make(object target, float duration, Action<float> apply)
        {
            var tween = new Tweener { target = target, duration = duration, apply = apply };
            TweenTicker.Instance.tweens.Add(tween);
            return tween;
        }

        private static Tweener MoveLocal(Transform transform, int axis, float endValue, float duration)
        {
            var from = transform.localPosition;
            return Make(transform, duration, t =>
            {
                var position = transform.localPosition;
                if (axis == 0)
                {
                    position.x = from.x + (endValue - from.x) * t;
                }
                else
                {
                    position.y = from.y + (endValue - from.y) * t;
                }
                transform.localPosition = position;
            });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) => MoveLocal(target, 0, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) => MoveLocal(target, 1, endValue, duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            float from = target.localScale.y;
            return Make(target, duration, t => target.localScale = new Vector3(target.localScale.x, from + (endValue - from) * t, target.localScale.z));
        }

        /// <summary>
        /// Shakes the scale by up to strength, fading out, vibrato times; it ends where it started.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90)
        {
            var from = target.localScale;
            return Make(target, duration, t => target.localScale = from + Vector3.one * (strength * (1 - t) * MathF.Sin(t * vibrato * 2 * MathF.PI))).SetEase(Ease.Linear);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            var from = target.color;
            return Make(target, duration, t => target.color = new Color(from.r + (endValue.r - from.r) * t, from.g + (endValue.g - from.g) * t, from.b + (endValue.b - from.b) * t, from.a + (endValue.a - from.a) * t));
        }

        /// <summary>
        /// Drops every tween whose target is this very component, where it stands; returns how many.
        /// </summary>
        public static int DOKill(this Component target)
        {
            return TweenTicker.Instance.tweens.RemoveAll(tween => ReferenceEquals(tween.target, target));
        }

        /// <summary>
        /// Plays back every kept tween whose target is this very component; returns how many.
        /// </summary>
        public static int DOPlayBackwards(this Component target)
        {
            int count = 0;
            foreach (var tween in TweenTicker.Instance.tweens)
            {
                if (ReferenceEquals(tween.target, target))
                {
                    tween.backwards = true;
                    tween.playing = true;
                    count++;
                }
            }
            return count;
        }
    }
}
