// Stand-in for DOTween (DG.Tweening), the tween engine that Unity games ship as a plug-in: a small working
// replacement holding only what the game calls. A hidden runner kept across scene loads advances every live
// tween by Time.deltaTime each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>A timed animation that the runner or its sequence advances.</summary>
    public abstract class Tween
    {
        internal bool isPlaying = true;

        /// <summary>Moves the tween on by seconds; returns the seconds left over once it is complete, or -1 while it runs.</summary>
        internal abstract float Advance(float seconds);
    }

    /// <summary>Moves one value from where it is when the tween starts to an end value (DOTween's default ease, OutQuad).</summary>
    public class Tweener : Tween
    {
        readonly System.Func<Vector3> getter;
        readonly System.Action<Vector3> setter;
        readonly Vector3 endValue;
        readonly float duration;
        Vector3 startValue;
        float elapsed;
        bool started;

        internal Tweener(System.Func<Vector3> getter, System.Action<Vector3> setter, Vector3 endValue, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
        }

        internal override float Advance(float seconds)
        {
            if (!this.started)
            {
                this.startValue = this.getter();
                this.started = true;
            }
            this.elapsed += seconds;
            float t = this.duration > 0 ? Mathf.Min(1f, this.elapsed / this.duration) : 1f;
            this.setter(this.startValue + (this.endValue - this.startValue) * (t * (2f - t)));
            return this.elapsed >= this.duration ? this.elapsed - this.duration : -1f;
        }
    }

    /// <summary>Intervals, tweens and callbacks played one after another.</summary>
    public class Sequence : Tween
    {
        /// <summary>One step: a tween, a callback, or else an interval of that many seconds.</summary>
        class Step
        {
            public Tween tween;
            public float interval;
            public float elapsed;
            public TweenCallback callback;
        }

        readonly List<Step> steps = new List<Step>();
        int index;

        public Sequence AppendInterval(float interval)
        {
            this.steps.Add(new Step { interval = interval });
            return this;
        }

        public Sequence Append(Tween tween)
        {
            // A tween inside a sequence is played by the sequence, not by the runner.
            DOTween.tweens.Remove(tween);
            this.steps.Add(new Step { tween = tween });
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            this.steps.Add(new Step { callback = callback });
            return this;
        }

        internal override float Advance(float seconds)
        {
            for (; this.index < this.steps.Count; this.index++)
            {
                var step = this.steps[this.index];
                if (step.tween != null)
                {
                    seconds = step.tween.Advance(seconds);
                }
                else if (step.callback != null)
                {
                    step.callback();
                }
                else
                {
                    step.elapsed += seconds;
                    seconds = step.elapsed >= step.interval ? step.elapsed - step.interval : -1f;
                }
                if (seconds < 0)
                {
                    return -1f;
                }
            }
            return seconds;
        }
    }

    /// <summary>The hidden object whose Update plays the tweens.</summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Update(Time.deltaTime);
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent component;

        /// <summary>Makes the runner (again, after the engine dropped every object).</summary>
        public static void Init()
        {
            if (component != null)
            {
                return;
            }
            tweens.Clear();
            var holder = new GameObject("[DOTween]");
            Object.DontDestroyOnLoad(holder);
            component = holder.AddComponent<DOTweenComponent>();
        }

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            Add(sequence);
            return sequence;
        }

        internal static void Add(Tween tween)
        {
            Init();
            tweens.Add(tween);
        }

        public static void PauseAll()
        {
            foreach (var tween in tweens)
            {
                tween.isPlaying = false;
            }
        }

        /// <summary>Plays every live tween on from where it paused.</summary>
        public static void PlayAll()
        {
            foreach (var tween in tweens)
            {
                tween.isPlaying = true;
            }
        }

        /// <summary>Advances the playing tweens; a completed one is dropped.</summary>
        internal static void Update(float seconds)
        {
            foreach (var tween in tweens.ToArray())
            {
                if (tween.isPlaying && tween.Advance(seconds) >= 0)
                {
                    tweens.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var tweener = new Tweener(() => target.localScale, value => target.localScale = value, endValue, duration);
            DOTween.Add(tweener);
            return tweener;
        }
    }
}
