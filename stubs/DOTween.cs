// Stand-in for DOTween (DG.Tweening): real tweens for the calls the game makes (DOTween.To,
// DOScale, DOMoveX/Y, DOLocalMoveX/Y, Image.DOColor) with SetEase, SetLoops and OnComplete, and
// DOKill / DOTween.IsTweening by target. A hidden runner object kept across scenes advances them
// by Time.deltaTime each frame; a tween whose target is destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad }
    public enum LoopType { Restart, Yoyo }
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class Tween
    {
        internal UnityEngine.Object target;
        internal bool hasTarget;
        internal float duration, elapsed;
        internal int loops = 1, doneLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal Action start;
        internal Action<float> apply;
        internal TweenCallback onComplete;
        bool begun;

        static float Eased(Ease e, float p)
        {
            return e == Ease.Linear ? p : 1 - (1 - p) * (1 - p);
        }

        /// <summary>Advances by dt; false once the tween is over.</summary>
        internal bool Advance(float dt)
        {
            if (hasTarget && !target) return false;
            if (!begun) { begun = true; start?.Invoke(); }
            elapsed += dt;
            while (elapsed >= duration)
            {
                doneLoops++;
                if (loops != -1 && doneLoops >= loops)
                {
                    Complete();
                    return false;
                }
                elapsed = duration > 0 ? elapsed - duration : 0;
                if (duration <= 0) break;
            }
            float p = duration > 0 ? elapsed / duration : 1f;
            if (loopType == LoopType.Yoyo && doneLoops % 2 == 1) p = 1 - p;
            apply(Eased(ease, p));
            return true;
        }

        /// <summary>Jumps to the end value and runs OnComplete: after the last loop, or on DOKill(true).</summary>
        internal void Complete()
        {
            if (!begun) { begun = true; start?.Invoke(); }
            apply(Eased(ease, loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f));
            onComplete?.Invoke();
        }
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>loops is a count of plays, or -1 for ever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    class DOTweenComponent : MonoBehaviour
    {
        internal static DOTweenComponent runner;
        internal static readonly List<Tween> tweens = new List<Tween>();

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
                if (!t.Advance(Time.deltaTime)) tweens.Remove(t);
        }

        internal static Tweener Add(UnityEngine.Object target, float duration, Action start, Action<float> apply)
        {
            if (!runner)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave };
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            var t = new Tweener { target = target, hasTarget = target is object, duration = duration, start = start, apply = apply };
            tweens.Add(t);
            return t;
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0;
            return DOTweenComponent.Add(null, duration, () => from = getter(), p => setter(from + (endValue - from) * p));
        }

        public static bool IsTweening(object targetOrId)
        {
            return DOTweenComponent.tweens.Exists(t => ReferenceEquals(t.target, targetOrId));
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Stops the target's tweens; with complete they first jump to their end.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            List<Tween> killed = DOTweenComponent.tweens.FindAll(t => ReferenceEquals(t.target, target));
            foreach (Tween t in killed)
            {
                DOTweenComponent.tweens.Remove(t);
                if (complete) t.Complete();
            }
            return killed.Count;
        }
        static Tweener Axis(Transform t, float end, float duration, bool local, int axis)
        {
            float from = 0;
            Func<Vector3> get = () => local ? t.localPosition : t.position;
            return DOTweenComponent.Add(t, duration, () => from = axis == 0 ? get().x : get().y, p =>
            {
                Vector3 v = get();
                float value = from + (end - from) * p;
                if (axis == 0) v.x = value; else v.y = value;
                if (local) t.localPosition = v; else t.position = v;
            });
        }
        public static Tweener DOMoveX(this Transform target, float endValue, float duration) => Axis(target, endValue, duration, false, 0);
        public static Tweener DOMoveY(this Transform target, float endValue, float duration) => Axis(target, endValue, duration, false, 1);
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) => Axis(target, endValue, duration, true, 0);
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) => Axis(target, endValue, duration, true, 1);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return DOTweenComponent.Add(target, duration, () => from = target.localScale, p => target.localScale = from + (endValue - from) * p);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            Color from = default;
            return DOTweenComponent.Add(target, duration, () => from = target.color, p =>
                target.color = new Color(from.r + (endValue.r - from.r) * p, from.g + (endValue.g - from.g) * p, from.b + (endValue.b - from.b) * p, from.a + (endValue.a - from.a) * p));
        }
    }
}
