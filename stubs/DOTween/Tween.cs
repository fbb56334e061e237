// Stand-in for DOTween (DG.Tweening): the operations on a tween (TweenExtensions), Tween with its timeline (delay, loops, callbacks, kill, rewind), Tweener, Sequence and the eases.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    // The operations on a tween; on a null tween they do nothing.
    public static class TweenExtensions
    {
        // Tweens play from their creation on.
        public static Tween Play(this Tween tween)
        {
            // paused is left as it is, so a tween paused by Rewind stays paused. DOTween's Play
            // resumes a paused tween.
            return tween;
        }

        public static bool IsPlaying(this Tween tween)
        {
            return tween != null && tween.active && !tween.completed && !tween.paused;
        }

        public static float Duration(this Tween tween)
        {
            return tween == null ? 0f : tween.FullDuration;
        }

        public static void Kill(this Tween tween, bool complete = false)
        {
            tween?.Kill(complete);
        }

        public static void Rewind(this Tween tween)
        {
            tween?.Rewind();
        }
    }

    public abstract class Tween
    {
        public float timeScale = 1f;

        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad; // a sequence keeps its own time linear
        internal bool speedBased;
        internal bool relative;
        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;
        internal Sequence parent;
        internal bool active = true;
        internal bool started;
        internal bool completed;
        internal bool paused;
        private float _waited;
        private float _position;

        // Times this close count as reached, so that frame steps summed in floats end where they should.
        internal const float Epsilon = 0.0001f;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal bool TargetGone => target is UnityEngine.Object unityObject && unityObject == null;

        // Sets the values at the start (after the delay) and answers the distance that a speed-based tween covers.
        internal abstract float Startup();

        // Shows the tween at a time within one of its loops.
        internal abstract void Render(int loop, float time);

        // One frame of a tween that no sequence holds.
        internal void Step(float deltaTime)
        {
            if (TargetGone)
            {
                Kill(false);
                return;
            }
            if (paused)
            {
                return;
            }
            deltaTime *= timeScale;
            if (_waited < delay)
            {
                _waited += deltaTime;
                if (_waited < delay - Epsilon)
                {
                    return;
                }
                deltaTime = Math.Max(_waited - delay, 0f);
            }
            if (!started)
            {
                Start();
            }
            Goto(_position + deltaTime);
            if (active && !completed && _position >= FullDuration)
            {
                completed = true;
                try
                {
                    onComplete?.Invoke();
                }
                finally
                {
                    Kill(false);
                }
            }
        }

        // A sequence moves its nested tween to a time of the tween's own timeline.
        internal void GotoNested(float position)
        {
            if (!started)
            {
                Start();
            }
            Goto(position);
            if (!completed && _position >= FullDuration)
            {
                completed = true;
                onComplete?.Invoke();
            }
        }

        // Kills a tween that no sequence holds, after playing it to its end when complete is set.
        internal void Kill(bool complete)
        {
            if (!active || parent != null)
            {
                return;
            }
            if (complete && !completed)
            {
                if (!started)
                {
                    Start();
                }
                Goto(loops < 0 ? duration : FullDuration);
                completed = true;
                onComplete?.Invoke();
                if (!active)
                {
                    return;
                }
            }
            Deactivate();
            DOTween.Tweens.Remove(this);
            onKill?.Invoke();
        }

        internal virtual void Deactivate()
        {
            active = false;
        }

        // Puts a tween that no sequence holds back to its start values (its delay to wait again) and pauses it.
        internal void Rewind()
        {
            if (!active || parent != null)
            {
                return;
            }
            RewindValues();
            paused = true;
        }

        internal virtual void RewindValues()
        {
            _position = 0f;
            _waited = 0f;
            completed = false;
        }

        private void Start()
        {
            started = true;
            float distance = Startup();
            if (speedBased && parent == null)
            {
                duration = duration > 0f ? distance / duration : 0f;
            }
            onStart?.Invoke();
        }

        private void Goto(float position)
        {
            float full = FullDuration;
            if (position > full - Epsilon)
            {
                position = full;
            }
            _position = position;
            int lastLoop = loops < 0 ? int.MaxValue : loops - 1;
            int loop = duration > 0f ? (int)Math.Min(Math.Floor(position / duration), lastLoop) : lastLoop;
            Render(loop, duration > 0f ? position - loop * duration : 0f);
            onUpdate?.Invoke();
        }
    }

    public class Tweener : Tween
    {
        internal Func<float> startup;
        internal Action<float> apply;
        internal bool closePath;
        internal float lookAhead = -1f;
        internal Vector3 forwardDirection;

        internal override float Startup()
        {
            return startup();
        }

        // A tween that never started leaves its target as it is.
        internal override void RewindValues()
        {
            if (started)
            {
                Render(0, 0f);
            }
            base.RewindValues();
        }

        internal override void Render(int loop, float time)
        {
            if (TargetGone)
            {
                return;
            }
            float progress = duration > 0f ? time / duration : 1f;
            apply(Evaluate(ease, loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - progress : progress));
        }

        // A tween of up to three components (axes: bit 1 x, 2 y, 4 z); the others keep the value they have.
        internal static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration,
            int axes = 7, Func<Vector3, Vector3, Vector3> endFromStart = null, bool snapping = false)
        {
            var tweener = new Tweener { target = target, duration = duration };
            Vector3 from = default, to = default;
            tweener.startup = () =>
            {
                from = get();
                to = tweener.relative ? from + endValue : endFromStart != null ? endFromStart(from, endValue) : endValue;
                return Length(Pick(to - from, Vector3.zero, axes));
            };
            tweener.apply = eased =>
            {
                var value = from + (to - from) * eased;
                if (snapping)
                {
                    value = new Vector3((float)Math.Round(value.x), (float)Math.Round(value.y), (float)Math.Round(value.z));
                }
                if (axes != 7)
                {
                    value = Pick(value, get(), axes);
                }
                set(value);
            };
            return DOTween.Add(tweener);
        }

        // Through the waypoints from where the transform stands, in straight lines or on a Catmull-Rom curve;
        // progress goes by the length of the segments.
        internal static Tweener Path(Transform transform, bool local, Vector3[] waypoints, float duration, PathType pathType,
            PathMode pathMode, int resolution)
        {
            var tweener = new Tweener { target = transform, duration = duration };
            var points = new List<Vector3>();
            var lengths = new List<float>();
            bool curve = pathType == PathType.CatmullRom;
            tweener.startup = () =>
            {
                points.Add(local ? transform.localPosition : transform.position);
                // tweener.relative is never read for a path, so SetRelative leaves the waypoints
                // as absolute positions. DOTween treats the waypoints of a relative path as
                // offsets from the start position.
                points.AddRange(waypoints);
                if (tweener.closePath)
                {
                    points.Add(points[0]);
                }
                lengths.Add(0f);
                for (int i = 0; i < points.Count - 1; i++)
                {
                    float length = 0f;
                    int steps = curve ? Math.Max(resolution, 1) : 1;
                    for (int step = 0; step < steps; step++)
                    {
                        length += Length(PathPoint(points, i, (step + 1f) / steps, curve) - PathPoint(points, i, (float)step / steps, curve));
                    }
                    lengths.Add(lengths[i] + length);
                }
                return lengths[lengths.Count - 1];
            };
            tweener.apply = eased =>
            {
                var position = PathAt(points, lengths, eased, curve);
                if (local)
                {
                    transform.localPosition = position;
                }
                else
                {
                    transform.position = position;
                }
                if (tweener.lookAhead < 0f || pathMode == PathMode.Ignore)
                {
                    return;
                }
                // A 2D look: the transform turns about z so that its forward direction (x when none is given in x,y)
                // points at the path a little ahead.
                var ahead = PathAt(points, lengths, Math.Min(eased + tweener.lookAhead, 1f), curve) - position;
                if (Math.Abs(ahead.x) + Math.Abs(ahead.y) < 0.00001f)
                {
                    return;
                }
                var forward = tweener.forwardDirection;
                double angle = Math.Atan2(ahead.y, ahead.x) - (forward.x == 0f && forward.y == 0f ? 0 : Math.Atan2(forward.y, forward.x));
                // Every path mode except Ignore turns the transform about z here. DOTween turns
                // the transform of a Full3D path in three dimensions.
                var rotation = Quaternion.Euler(0f, 0f, (float)(angle * 180 / Math.PI));
                if (local)
                {
                    transform.localRotation = rotation;
                }
                else
                {
                    transform.rotation = rotation;
                }
            };
            return DOTween.Add(tweener);
        }

        private static Vector3 PathAt(List<Vector3> points, List<float> lengths, float progress, bool curve)
        {
            float total = lengths[lengths.Count - 1];
            if (points.Count < 2 || total <= 0f)
            {
                return points[points.Count - 1];
            }
            float distance = progress * total;
            int segment = 0;
            while (segment < points.Count - 2 && lengths[segment + 1] < distance)
            {
                segment++;
            }
            float length = lengths[segment + 1] - lengths[segment];
            return PathPoint(points, segment, length > 0f ? (distance - lengths[segment]) / length : 1f, curve);
        }

        private static Vector3 PathPoint(List<Vector3> points, int segment, float t, bool curve)
        {
            Vector3 start = points[segment], end = points[segment + 1];
            if (!curve)
            {
                return start + (end - start) * t;
            }
            // The ends are extended by mirroring their neighbour.
            var before = segment > 0 ? points[segment - 1] : start * 2f - end;
            var after = segment + 2 < points.Count ? points[segment + 2] : end * 2f - start;
            return ((start * 2f) + (end - before) * t + (before * 2f - start * 5f + end * 4f - after) * (t * t)
                + (start * 3f - before - end * 3f + after) * (t * t * t)) * 0.5f;
        }

        private static Vector3 Pick(Vector3 value, Vector3 other, int axes)
        {
            return new Vector3((axes & 1) != 0 ? value.x : other.x, (axes & 2) != 0 ? value.y : other.y, (axes & 4) != 0 ? value.z : other.z);
        }

        private static float Length(Vector3 value)
        {
            return (float)Math.Sqrt(value.x * value.x + value.y * value.y + value.z * value.z);
        }

        // Robert Penner's easing equations.
        private static float Evaluate(Ease ease, float t)
        {
            const float overshoot = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return (float)(1 - Math.Cos(t * Math.PI)) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuint: return (float)Math.Pow(t, 5);
                case Ease.InOutExpo:
                    return t <= 0f ? 0f : t >= 1f ? 1f : t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, 10 - 20 * t)) / 2f;
                case Ease.InBack: return t * t * ((overshoot + 1f) * t - overshoot);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((overshoot + 1f) * t + overshoot) + 1f;
                default: return t;
            }
        }

        private static float InOut(float t, int power)
        {
            return t < 0.5f ? (float)Math.Pow(2 * t, power) / 2f : 1f - (float)Math.Pow(2 - 2 * t, power) / 2f;
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween, TweenCallback callback)> _items = new List<(float, Tween, TweenCallback)>();
        private float _lastInsert;
        private int _loop = -1;
        private float _at;

        public Sequence Append(Tween tween)
        {
            return Insert(duration, tween);
        }

        public Sequence Join(Tween tween)
        {
            return Insert(_lastInsert, tween);
        }

        public Sequence Insert(float atPosition, Tween tween)
        {
            return Insert(atPosition, tween, null);
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            return Insert(duration, null, callback);
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        private Sequence Insert(float atPosition, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                DOTween.Tweens.Remove(tween);
                tween.parent = this;
                if (tween.loops < 0)
                {
                    tween.loops = 1;
                }
                _lastInsert = atPosition;
                atPosition += tween.delay;
                duration = Math.Max(duration, atPosition + tween.FullDuration);
            }
            _items.Insert(_items.FindLastIndex(item => item.at <= atPosition) + 1, (atPosition, tween, callback));
            return this;
        }

        internal override float Startup()
        {
            return 0f;
        }

        internal override void Render(int loop, float time)
        {
            bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            if (loop != _loop)
            {
                if (_loop >= 0)
                {
                    Process(_at, loopType == LoopType.Yoyo && _loop % 2 == 1 ? 0f : duration);
                }
                if (!backwards)
                {
                    _items.ForEach(item => { if (item.tween != null) item.tween.completed = false; });
                }
                // A restart plays the callbacks at 0 again; a yoyo turning round has just played them.
                _at = backwards ? duration : loopType == LoopType.Yoyo && loop > 0 ? 0f : float.NegativeInfinity;
                _loop = loop;
            }
            float at = backwards ? duration - time : time;
            Process(_at, at);
            _at = at;
        }

        // Plays the nested tweens and callbacks met going from one time of the timeline to another, in their order.
        private void Process(float from, float to)
        {
            bool forward = to >= from;
            for (int k = 0; k < _items.Count && active; k++)
            {
                var (at, tween, callback) = _items[forward ? k : _items.Count - 1 - k];
                if (tween == null)
                {
                    if (forward ? at > from + Epsilon && at <= to + Epsilon : at < from - Epsilon && at >= to - Epsilon)
                    {
                        callback?.Invoke();
                    }
                }
                else if (Math.Max(from, to) >= at - Epsilon && Math.Min(from, to) <= at + tween.FullDuration)
                {
                    tween.GotoNested(Math.Min(Math.Max(to - at, 0f), tween.FullDuration));
                }
            }
        }

        // The nested tweens go back last to first; no callback is played.
        internal override void RewindValues()
        {
            for (int k = _items.Count - 1; k >= 0; k--)
            {
                _items[k].tween?.RewindValues();
            }
            _loop = -1;
            base.RewindValues();
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            _items.ForEach(item => { if (item.tween != null) item.tween.active = false; });
        }
    }
}
