// Stand-in for DOTween (DG.Tweening): the settings chained on a tween and the shortcuts on Transform and Component.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            tween.loops = loops == 0 ? 1 : loops;
            tween.loopType = loopType;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        // The duration given becomes a speed (units or degrees a second); a nested tween keeps it as a duration.
        public static T SetSpeedBased<T>(this T tween, bool isSpeedBased = true) where T : Tween
        {
            tween.speedBased = isSpeedBased;
            return tween;
        }

        public static T SetRelative<T>(this T tween) where T : Tween
        {
            tween.relative = true;
            return tween;
        }

        public static T OnStart<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onStart = action;
            return tween;
        }

        public static T OnUpdate<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onUpdate = action;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        public static T OnKill<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onKill = action;
            return tween;
        }

        // Path tweens: closePath goes back to the start at the end.
        public static Tweener SetOptions(this Tweener tween, bool closePath, AxisConstraint lockPosition = AxisConstraint.None,
            AxisConstraint lockRotation = AxisConstraint.None)
        {
            // lockPosition and lockRotation are ignored in this stub. DOTween uses them to keep
            // the chosen axes of a path tween from moving or turning.
            tween.closePath = closePath;
            return tween;
        }

        // Path tweens: the transform faces the path lookAhead (a share of the path) ahead.
        public static Tweener SetLookAt(this Tweener tween, float lookAhead, Vector3? forwardDirection = null, Vector3? up = null)
        {
            // up is ignored here. DOTween uses it as the up direction when it orients the
            // transform along the path.
            tween.lookAhead = lookAhead;
            tween.forwardDirection = forwardDirection ?? Vector3.forward;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Move(target, false, endValue, 7, duration, snapping);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Move(target, false, new Vector3(endValue, 0f, 0f), 1, duration, false);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Move(target, false, new Vector3(0f, endValue, 0f), 2, duration, false);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Move(target, true, endValue, 7, duration, false);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Move(target, true, new Vector3(endValue, 0f, 0f), 1, duration, false);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Move(target, true, new Vector3(0f, endValue, 0f), 2, duration, false);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Scale(target, endValue, 7, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return Scale(target, new Vector3(endValue, endValue, endValue), 7, duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Scale(target, new Vector3(endValue, 0f, 0f), 1, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Scale(target, new Vector3(0f, endValue, 0f), 2, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, false, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, true, endValue, duration, mode);
        }

        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Tweener.Path(target, false, path, duration, pathType, pathMode, resolution);
        }

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Tweener.Path(target, true, path, duration, pathType, pathMode, resolution);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static void DORewind(this Component target)
        {
            DOTween.Tweens.FindAll(tween => tween.active && Equals(tween.target, target)).ForEach(tween => tween.Rewind());
        }

        public static bool DOIsTweening(this Component target)
        {
            return DOTween.IsTweening(target);
        }

        private static Tweener Move(Transform target, bool local, Vector3 endValue, int axes, float duration, bool snapping)
        {
            return Tweener.Vector(target, () => local ? target.localPosition : target.position,
                value => { if (local) target.localPosition = value; else target.position = value; }, endValue, duration, axes, null, snapping);
        }

        private static Tweener Scale(Transform target, Vector3 endValue, int axes, float duration)
        {
            return Tweener.Vector(target, () => target.localScale, value => target.localScale = value, endValue, duration, axes);
        }

        // Fast turns each angle the short way round; LocalAxisAdd adds the angles to the local ones.
        private static Tweener Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            return Tweener.Vector(target, () => local ? target.localEulerAngles : target.eulerAngles,
                value => { if (local) target.localEulerAngles = value; else target.eulerAngles = value; }, endValue, duration, 7,
                (start, end) => mode == RotateMode.LocalAxisAdd ? start + end
                    : start + new Vector3(ShortTurn(end.x - start.x), ShortTurn(end.y - start.y), ShortTurn(end.z - start.z)));
        }

        private static float ShortTurn(float angle)
        {
            angle %= 360f;
            return angle > 180f ? angle - 360f : angle < -180f ? angle + 360f : angle;
        }
    }
}
