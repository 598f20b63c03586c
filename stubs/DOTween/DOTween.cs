// Stand-in for DOTween (DG.Tweening), which the package registry doesn't serve: the two tweens the
// game calls, moving a transform over game time on the engine stand-in's frame loop.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>Moves the transform in a straight line to endValue over duration seconds.</summary>
        public static void DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.position;
            Run(target, duration, t => target.position = Vector3.Lerp(start, endValue, t));
        }

        /// <summary>Shakes the transform around where it stands by up to strength, fading out, then puts it back.</summary>
        public static void DOShakePosition(this Transform target, float duration, float strength, int vibrato)
        {
            Vector3 start = target.localPosition;
            Run(target, duration, t =>
            {
                float fade = strength * (1f - t);
                target.localPosition = t >= 1f ? start : start + new Vector3(UnityEngine.Random.Range(-fade, fade), UnityEngine.Random.Range(-fade, fade), 0f);
            });
        }

        /// <summary>Calls step each frame with the time passed as a share of duration, ending at 1.</summary>
        static void Run(Transform target, float duration, Action<float> step)
        {
            float elapsed = 0f;
            Engine.frameHooks.Add(() =>
            {
                if (!target)
                {
                    return false;
                }
                elapsed += Time.deltaTime;
                step(duration <= 0f ? 1f : Mathf.Min(1f, elapsed / duration));
                return elapsed < duration;
            });
        }
    }
}
