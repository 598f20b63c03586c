// Stand-in for DOTween (DG.Tweening), which the package registry doesn't serve: the two tweens the
// game calls, moving a transform over game time on the engine stand-in's frame loop.
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        internal Transform target;
        internal float duration;
        internal float elapsed;
    }

    public static class ShortcutExtensions
    {
        /// <summary>Moves the transform in a straight line to endValue over duration seconds.</summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Tweener tween = new Tweener { target = target, duration = duration };
            Vector3 start = target.position;
            Engine.frameHooks.Add(() =>
            {
                if (!target)
                {
                    return false;
                }
                tween.elapsed += Time.deltaTime;
                target.position = Vector3.Lerp(start, endValue, duration <= 0f ? 1f : tween.elapsed / duration);
                return tween.elapsed < duration;
            });
            return tween;
        }

        /// <summary>Shakes the transform around where it stands by up to strength, fading out, then puts it back.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato)
        {
            Tweener tween = new Tweener { target = target, duration = duration };
            Vector3 start = target.localPosition;
            Engine.frameHooks.Add(() =>
            {
                if (!target)
                {
                    return false;
                }
                tween.elapsed += Time.deltaTime;
                if (tween.elapsed >= duration)
                {
                    target.localPosition = start;
                    return false;
                }
                float fade = strength * (1f - tween.elapsed / duration);
                target.localPosition = start + new Vector3(Random.Range(-fade, fade), Random.Range(-fade, fade), 0f);
                return true;
            });
            return tween;
        }
    }
}
