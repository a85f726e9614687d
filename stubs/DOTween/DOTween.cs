// Stand-in for DOTween (DG.Tweening), plain: tweens and sequences driven by the stand-in engine's frame step.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad,
        OutBack
    }

    public static class DOTween
    {
        private static readonly List<Tween> _playing = new List<Tween>();

        public static Sequence Sequence() => Play(new Sequence());

        public static void Clear() => _playing.Clear();

        internal static T Play<T>(T tween) where T : Tween
        {
            _playing.Add(tween);
            return tween;
        }

        internal static int Kill(object target)
        {
            _playing.ForEach(t => t._done |= t._target == target);
            return _playing.RemoveAll(t => t._target == target);
        }

        internal static void Nest(Tween tween) => _playing.Remove(tween);

        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in _playing.ToArray())
            {
                if (tween._done)
                {
                    continue;
                }
                tween._position += deltaTime;
                try
                {
                    tween.Goto(tween._position);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError(e);
                    tween._done = true;
                }
                if (tween._done)
                {
                    _playing.Remove(tween);
                }
            }
        }
    }

    public abstract class Tween
    {
        internal object _target;
        internal object _id;
        internal float _duration;
        internal float _position;
        internal Ease _ease = Ease.OutQuad;
        internal TweenCallback _onComplete;
        internal bool _begun;
        internal bool _done;

        internal void Goto(float time)
        {
            if (_done)
            {
                return;
            }
            if (!_begun)
            {
                _begun = true;
                Begin();
            }
            _done = time >= _duration - 1e-5f;
            Render(_done ? float.PositiveInfinity : time);
            if (_done)
            {
                _onComplete?.Invoke();
            }
        }

        internal abstract void Begin();

        internal abstract void Render(float time);
    }

    public class Tweener : Tween
    {
        private readonly Action _begin;
        private readonly Action<float> _apply;

        internal Tweener(object target, float duration, Action begin, Action<float> apply)
        {
            _target = target;
            _duration = duration;
            _begin = begin;
            _apply = apply;
        }

        internal override void Begin() => _begin();

        internal override void Render(float time) => _apply(time >= _duration ? 1f : Eased(time / _duration));

        private float Eased(float t)
        {
            switch (_ease)
            {
                case Ease.Linear: return t;
                case Ease.OutBack: return (t - 1) * (t - 1) * (2.70158f * (t - 1) + 1.70158f) + 1;
                default: return t * (2 - t);
            }
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween)> _items = new List<(float at, Tween tween)>();
        private float _lastInsert;

        internal Sequence()
        {
            _ease = Ease.Linear;
        }

        public Sequence Append(Tween tween) => Insert(_duration, tween);

        public Sequence Join(Tween tween) => Insert(_lastInsert, tween);

        public Sequence Insert(float atPosition, Tween tween)
        {
            DOTween.Nest(tween);
            int index = _items.FindLastIndex(item => item.at <= atPosition) + 1;
            _items.Insert(index, (atPosition, tween));
            _lastInsert = atPosition;
            _duration = Math.Max(_duration, atPosition + tween._duration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            _lastInsert = _duration;
            _duration += interval;
            return this;
        }

        internal override void Begin()
        {
        }

        /// <summary>
        /// SetEase stores a sequence's ease, but here the timeline always runs linearly. DOTween
        /// applies a sequence's ease to its whole timeline.
        /// </summary>
        internal override void Render(float time)
        {
            foreach ((float at, Tween tween) in _items)
            {
                if (time >= at)
                {
                    tween.Goto(time - at);
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween._ease = ease;
            return tween;
        }

        public static T SetId<T>(this T tween, object id) where T : Tween
        {
            tween._id = id;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween._onComplete = action;
            return tween;
        }

        public static T Play<T>(this T tween) where T : Tween => tween;
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween tween)
        {
            tween._done = true;
            DOTween.Nest(tween);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
            => To(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
            => To(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
            => To(target, () => target.anchoredPosition.y, v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v), endValue, duration);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => To(target, () => target.alpha, v => target.alpha = v, endValue, duration);

        public static Tweener DOPreferredSize(this LayoutElement target, Vector2 endValue, float duration)
            => To(target, () => new Vector2(target.preferredWidth, target.preferredHeight), v =>
            {
                target.preferredWidth = v.x;
                target.preferredHeight = v.y;
            }, endValue, duration);

        public static int DOKill(this Component target) => DOTween.Kill(target);

        private static Tweener To(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            float start = 0;
            return DOTween.Play(new Tweener(target, duration, () => start = get(), p => set(p == 1f ? end : start + (end - start) * p)));
        }

        private static Tweener To(object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration)
        {
            Vector2 start = default;
            return DOTween.Play(new Tweener(target, duration, () => start = get(), p => set(p == 1f ? end : Vector2.LerpUnclamped(start, end, p))));
        }
    }
}
