// Stand-in for the Unity engine: MonoBehaviour with Invoke timers and coroutines, and the yield instructions.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _enabledCalled, _started;

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            var method = Engine.FindMethod(GetType(), methodName, 0);
            if (method == null)
            {
                Debug.LogError($"Trying to Invoke method: {GetType().Name}.{methodName} couldn't be called.");
                return;
            }
            Engine.Invokes.Add(new Engine.InvokeEntry
            {
                Owner = this, Name = methodName, Method = method, Due = Time.time + time, Rate = repeatRate
            });
        }

        public void CancelInvoke() => Engine.Invokes.RemoveAll(i => i.Owner == (object)this);
        public void CancelInvoke(string methodName) => Engine.Invokes.RemoveAll(i => i.Owner == (object)this && i.Name == methodName);
        public bool IsInvoking() => Engine.Invokes.Any(i => i.Owner == (object)this);
        public bool IsInvoking(string methodName) => Engine.Invokes.Any(i => i.Owner == (object)this && i.Name == methodName);

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var method = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (method == null)
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)method.Invoke(this, value == null ? null : new[] { value }), methodName);
        }

        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (_destroyed || !_gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine, methodName);
            Engine.Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => routine?.Stop();
        public void StopCoroutine(IEnumerator routine) =>
            Engine.Coroutines.FirstOrDefault(c => c.Owner == this && c.Routine == routine)?.Stop();
        public void StopCoroutine(string methodName)
        {
            foreach (var c in Engine.Coroutines.Where(c => c.Owner == this && c.MethodName == methodName).ToList()) c.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (var c in Engine.Coroutines.Where(c => c.Owner == this).ToList()) c.Stop();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>A running coroutine: resumes per what it yielded (see Engine's frame phases).</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, FixedUpdate, Child }

        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal readonly string MethodName;
        internal Wait Kind;
        internal float ResumeAt;
        internal int YieldFrame;
        internal bool Done;
        private Coroutine _parent;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Owner = owner;
            Routine = routine;
            MethodName = methodName;
        }

        internal void Step()
        {
            while (!Done)
            {
                bool moved;
                try
                {
                    moved = Routine.MoveNext();
                }
                catch (Exception exception)
                {
                    Engine.Report(exception);
                    moved = false;
                }
                if (Done) return;
                if (!moved)
                {
                    Finish();
                    return;
                }
                YieldFrame = Time.frameCount;
                switch (Routine.Current)
                {
                    case WaitForSeconds wait:
                        Kind = Wait.Seconds;
                        ResumeAt = Time.time + wait.Seconds;
                        return;
                    case WaitForEndOfFrame _:
                        Kind = Wait.EndOfFrame;
                        return;
                    case WaitForFixedUpdate _:
                        Kind = Wait.FixedUpdate;
                        return;
                    case Coroutine child:
                        if (child.Done) continue;
                        Kind = Wait.Child;
                        child._parent = this;
                        return;
                    case IEnumerator nested:
                        var inner = Owner.StartCoroutine(nested);
                        if (inner == null || inner.Done) continue;
                        Kind = Wait.Child;
                        inner._parent = this;
                        return;
                    default:
                        Kind = Wait.Frame;
                        return;
                }
            }
        }

        internal bool Ready(Wait phase)
        {
            if (Done || YieldFrame == Time.frameCount && phase != Wait.EndOfFrame && phase != Wait.FixedUpdate) return false;
            switch (Kind)
            {
                case Wait.Frame: return phase == Wait.Frame;
                case Wait.Seconds: return phase == Wait.Frame && Time.time >= ResumeAt;
                default: return Kind == phase && phase != Wait.Child;
            }
        }

        private void Finish()
        {
            Done = true;
            Engine.Coroutines.Remove(this);
            var parent = _parent;
            _parent = null;
            if (parent != null && !parent.Done) parent.Step();
        }

        internal void Stop()
        {
            Done = true;
            _parent = null;
            Engine.Coroutines.Remove(this);
        }
    }
}
