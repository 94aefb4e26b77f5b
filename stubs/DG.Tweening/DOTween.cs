// Stand-in for DOTween: tweens that move their targets frame by frame over their duration, in
// scaled time or, after SetUpdate(true), unscaled time; sequences, eases, loops, callbacks. The
// host advances them once a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InBack,
        OutBack,
        InFlash,
        OutFlash,
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental,
    }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T tween) where T : Tween
        {
            _tweens.Add(tween);
            return tween;
        }

        internal static void Advance(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var tween in _tweens.ToList().Where(t => t.IsPlaying))
            {
                tween.Advance(tween._independentUpdate ? unscaledDeltaTime : deltaTime);
            }
            _tweens.RemoveAll(t => !t.IsPlaying);
        }

        internal static void KillAll() => _tweens.Clear();
    }

    public abstract class Tween
    {
        internal Ease _ease;
        internal int _loops = 1;
        internal LoopType _loopType;
        internal bool _independentUpdate;
        internal TweenCallback _onComplete;
        internal bool _killed, _completed;

        internal bool IsPlaying => !_killed && !_completed;

        /// <summary>Stops the tween where it is.</summary>
        public virtual void Kill() => _killed = true;

        public CustomYieldInstruction WaitForCompletion() => new WaitForTween(this);

        internal abstract void Advance(float deltaTime);

        internal void Complete()
        {
            _completed = true;
            _onComplete?.Invoke();
        }

        private sealed class WaitForTween : CustomYieldInstruction
        {
            private readonly Tween _tween;

            public WaitForTween(Tween tween) => _tween = tween;

            public override bool keepWaiting => _tween.IsPlaying;
        }
    }

    /// <summary>Moves one value from its start to its end; a destroyed target kills it.</summary>
    public sealed class Tweener : Tween
    {
        private readonly Object _target;
        private readonly float _duration;
        private readonly Action<float> _apply;
        private float _elapsed;

        internal Tweener(Object target, float duration, Action<float> apply)
        {
            _target = target;
            _duration = duration;
            _apply = apply;
        }

        internal override void Advance(float deltaTime)
        {
            if (_target == null)
            {
                Kill();
                return;
            }
            _elapsed += deltaTime;
            // -1 loops forever; 0 and 1 play once.
            int loops = _loops == -1 ? int.MaxValue : Math.Max(1, _loops);
            int loop = _duration <= 0f ? loops : (int)Math.Min(loops, Math.Floor(_elapsed / _duration));
            bool done = loop >= loops;
            if (done) loop = loops - 1;
            float t = done ? 1f : (_elapsed - loop * _duration) / _duration;
            float eased = Eased(t);
            _apply(_loopType == LoopType.Incremental ? loop + eased : _loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - eased : eased);
            if (done) Complete();
        }

        private float Eased(float t)
        {
            const float back = 1.70158f;
            switch (_ease)
            {
                case Ease.InBack:
                    return t * t * ((back + 1f) * t - back);
                case Ease.OutBack:
                    float u = t - 1f;
                    return 1f + u * u * ((back + 1f) * u + back);
                case Ease.InFlash:
                    return t * t;
                case Ease.OutFlash:
                    return t * (2f - t);
                default:
                    return t;
            }
        }
    }

    /// <summary>Done when everything it joined is done; killing it kills them.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> _joined = new List<Tween>();

        public Sequence Join(Tween tween)
        {
            _joined.Add(tween);
            return this;
        }

        public override void Kill()
        {
            base.Kill();
            _joined.ForEach(t => t.Kill());
        }

        internal override void Advance(float deltaTime)
        {
            // A sequence only waits for the tweens it joined, which run on their own; its ease,
            // loops and update setting change nothing. In DOTween the sequence drives its tweens
            // and replays them when it loops.
            if (_joined.All(t => !t.IsPlaying)) Complete();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween._ease = ease;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            tween._loops = loops;
            tween._loopType = loopType;
            return tween;
        }

        public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
        {
            tween._independentUpdate = isIndependentUpdate;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween._onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.position;
            return DOTween.Add(new Tweener(target, duration, p => target.position = Vector3.LerpUnclamped(start, endValue, p)));
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.rotation.eulerAngles;
            return DOTween.Add(new Tweener(target, duration, p => target.rotation = Quaternion.Euler(Vector3.LerpUnclamped(start, endValue, p))));
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion start = target.rotation;
            return DOTween.Add(new Tweener(target, duration, p => target.rotation = Quaternion.Slerp(start, endValue, p)));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localScale;
            return DOTween.Add(new Tweener(target, duration, p => target.localScale = Vector3.LerpUnclamped(start, endValue, p)));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = target.alpha;
            return DOTween.Add(new Tweener(target, duration, p => target.alpha = start + (endValue - start) * p));
        }
    }
}
