// Stand-in for DOTween: only the tweens the game's scripts call. EngineLoop drives the playing
// tweens each frame by scaled time; each moves its value from where it starts to its end value
// over its duration, then calls its OnComplete.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal TweenCallback onComplete;
        readonly float duration;
        readonly System.Action begin;
        readonly System.Action<float> apply;
        float elapsed;
        bool started;

        internal Tween(float duration, System.Action begin, System.Action<float> apply)
        {
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
        }

        /// <summary>Returns true once the tween has reached its end value.</summary>
        internal virtual bool Step(float deltaTime)
        {
            if (!started) begin();
            started = true;
            elapsed += deltaTime;
            // Values move linearly here; DOTween eases with OutQuad by default.
            apply(Mathf.Clamp(elapsed / duration, 0, 1));
            return elapsed >= duration;
        }
    }

    /// <summary>Plays its appended tweens one after another.</summary>
    public class Sequence : Tween
    {
        readonly List<Tween> tweens = new List<Tween>();

        internal Sequence() : base(0, null, null) { }

        public Sequence Append(Tween tween)
        {
            DOTween.playing.Remove(tween);
            tweens.Add(tween);
            return this;
        }

        internal override bool Step(float deltaTime)
        {
            // Each call advances only the first tween, so time past its end is dropped rather than
            // carried into the next, as DOTween would.
            if (tweens.Count > 0 && tweens[0].Step(deltaTime))
            {
                tweens[0].onComplete?.Invoke();
                tweens.RemoveAt(0);
            }
            return tweens.Count == 0;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> playing = new List<Tween>();

        public static Sequence Sequence() => Play(new Sequence());

        internal static T Play<T>(T tween) where T : Tween
        {
            playing.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (var tween in playing.ToArray())
                if (tween.Step(deltaTime))
                {
                    playing.Remove(tween);
                    tween.onComplete?.Invoke();
                }
        }
    }

    public static class TweenExtensions
    {
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        public static Tween DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            Color from = default;
            return DOTween.Play(new Tween(duration, () => from = target.color, t => target.color = new Color(
                from.r + (endValue.r - from.r) * t, from.g + (endValue.g - from.g) * t,
                from.b + (endValue.b - from.b) * t, from.a + (endValue.a - from.a) * t)));
        }

        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return DOTween.Play(new Tween(duration, () => from = target.position, t => target.position = from + (endValue - from) * t));
        }
    }
}
