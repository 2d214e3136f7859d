// Stand-in for DOTween (DG.Tweening): tweens on transforms that advance each frame from a hidden
// ticking object, with ease, delay, Yoyo/Restart loops, OnComplete and Kill, and a
// DOTweenAnimation component that builds its own tween from its fields when it starts.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InBack, OutBack }
    public enum LoopType { Restart, Yoyo }
    public delegate void TweenCallback();

    public class Tween
    {
        internal Transform Target;
        internal float Duration, Delay, Elapsed;
        internal Ease EaseType = Ease.OutQuad;
        internal int Loops = 1;
        internal LoopType LoopKind;
        internal TweenCallback Completed;
        internal bool Killed, Begun;
        internal Action Begin;
        internal Action<float> Apply;
        internal int CreatedFrame = Time.frameCount;

        public void Kill(bool complete = false)
        {
            if (Killed) return;
            if (complete) { Apply(Eased(1f)); Completed?.Invoke(); }
            Killed = true;
        }

        internal float Eased(float t)
        {
            const float s = 1.70158f;
            switch (EaseType)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: { float u = t - 1f; return 1f + u * u * ((s + 1f) * u + s); }
                default: return 1f - (1f - t) * (1f - t);
            }
        }

        /// <summary>Moves the tween on by dt; answers false once it is over.</summary>
        internal bool Tick(float dt)
        {
            if (Killed || Target == null) return false;
            // A tween made this frame starts moving on the next one.
            if (Time.frameCount == CreatedFrame) return true;
            Elapsed += dt;
            if (Elapsed < Delay) return true;
            if (!Begun) { Begun = true; Begin?.Invoke(); }
            float run = Elapsed - Delay;
            int cycle = Duration > 0 ? (int)(run / Duration) : int.MaxValue;
            if (Loops >= 0 && cycle >= Loops)
            {
                bool backwards = LoopKind == LoopType.Yoyo && Loops % 2 == 0;
                Apply(Eased(backwards ? 0f : 1f));
                Killed = true;
                Completed?.Invoke();
                return false;
            }
            float t = (run - cycle * Duration) / Duration;
            if (LoopKind == LoopType.Yoyo && cycle % 2 == 1) t = 1f - t;
            Apply(Eased(t));
            return true;
        }
    }

    public class Tweener : Tween { }

    public class DOTweenTicker : MonoBehaviour
    {
        static DOTweenTicker s_Instance;
        readonly List<Tween> _tweens = new List<Tween>();

        internal static T Add<T>(T tween) where T : Tween
        {
            if (s_Instance == null)
            {
                // Ticks after the scripts' Update, as when it is made during a frame.
                Engine.ExecutionOrder[typeof(DOTweenTicker)] = 1000;
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                s_Instance = go.AddComponent<DOTweenTicker>();
            }
            s_Instance._tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (var t in _tweens.ToArray())
                if (!t.Tick(Time.deltaTime)) _tweens.Remove(t);
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Make(Transform target, float duration, Func<Vector3> from, Vector3 to, Action<Vector3> set)
        {
            var tw = new Tweener { Target = target, Duration = duration };
            Vector3 start = Vector3.zero;
            tw.Begin = () => start = from();
            tw.Apply = t => set(Vector3.LerpUnclamped(start, to, t));
            return DOTweenTicker.Add(tw);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () => target.position, endValue, v => target.position = v);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration)
        {
            var tw = new Tweener { Target = target, Duration = duration };
            float start = 0;
            tw.Begin = () => start = target.position.z;
            tw.Apply = t => { var p = target.position; p.z = start + (endValue - start) * t; target.position = p; };
            return DOTweenTicker.Add(tw);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () => target.localPosition, endValue, v => target.localPosition = v);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, Vector3.one * endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, () => target.localScale, endValue, v => target.localScale = v);
        }

        /// <summary>Shakes the scale by punch, vibrato times, dying out, and ends on the start scale.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            var tw = new Tweener { Target = target, Duration = duration, EaseType = Ease.Linear };
            Vector3 start = Vector3.zero;
            tw.Begin = () => start = target.localScale;
            // The elasticity argument is ignored here, so the scale always swings to both sides of
            // its start value. In DOTween, a lower elasticity keeps the bounce back from going
            // past the start.
            tw.Apply = t => target.localScale = t >= 1f ? start : start + punch * ((1f - t) * Mathf.Sin(t * vibrato * Mathf.PI));
            return DOTweenTicker.Add(tw);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.EaseType = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.Delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.Loops = loops; t.LoopKind = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.Completed = action; return t; }
    }

    public enum DOTweenAnimationType { Move, LocalMove, Scale }

    /// <summary>Tween set up in the inspector; built from these fields when the component starts.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        public Vector3 endValueV3;
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool autoPlay = true;
        [NonSerialized] public Tween tween;

        void Start()
        {
            // With autoPlay off, no tween is made and tween stays null. DOTween's own component
            // still creates its tween, only paused, so that it can be played later.
            if (!autoPlay) return;
            switch (animationType)
            {
                case DOTweenAnimationType.LocalMove: tween = transform.DOLocalMove(endValueV3, duration); break;
                case DOTweenAnimationType.Scale: tween = transform.DOScale(endValueV3, duration); break;
                default: tween = transform.DOMove(endValueV3, duration); break;
            }
            tween.SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType);
        }
    }
}
