// Stand-in for DOTween (DG.Tweening): the DOTween statics, the enums and delegates, the hidden runner on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuint, InOutExpo, InBack, OutBack }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D }
    public enum AxisConstraint { None }
    public enum LogBehaviour { ErrorsOnly }

    public static class DOTween
    {
        // The tweens that no sequence holds, in creation order.
        internal static readonly List<Tween> Tweens = new List<Tween>();
        private static TweenRunner _runner;

        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            // All three arguments are ignored in this stub. DOTween applies them as its recycling,
            // safe-mode and logging settings.
            EnsureRunner();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweener.Vector(null, () => new Vector3(getter(), 0f, 0f), value => setter(value.x), new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Tweener.Vector(null, () => new Vector3(getter(), 0f, 0f), value => setter((int)Math.Round(value.x)), new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Tweener.Vector(null, () => getter(), value => setter(value), endValue, duration);
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (var tween in Tweens.ToArray())
            {
                // Only tween targets are matched here. DOTween also compares targetOrId with each
                // tween's id.
                if (tween.active && Equals(tween.target, targetOrId))
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        public static bool IsTweening(object targetOrId)
        {
            return Tweens.Exists(tween => tween.active && !tween.completed && Equals(tween.target, targetOrId));
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            EnsureRunner();
            Tweens.Add(tween);
            return tween;
        }

        private static void EnsureRunner()
        {
            if (_runner == null)
            {
                var runnerObject = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(runnerObject);
                _runner = runnerObject.AddComponent<TweenRunner>();
            }
        }
    }

    // Advances every live tween once a frame. Tweens made during this pass wait for the next frame.
    internal sealed class TweenRunner : MonoBehaviour
    {
        private void Update()
        {
            foreach (var tween in DOTween.Tweens.ToArray())
            {
                try
                {
                    if (tween.active)
                    {
                        tween.Step(Time.deltaTime);
                    }
                }
                catch (Exception exception)
                {
                    // A failing callback is reported; the other tweens go on.
                    Debug.LogException(exception);
                }
            }
        }

        // The host destroys everything between runs: the tweens go with the runner, without callbacks.
        private void OnDestroy()
        {
            DOTween.Tweens.ForEach(tween => tween.active = false);
            DOTween.Tweens.Clear();
        }
    }
}
