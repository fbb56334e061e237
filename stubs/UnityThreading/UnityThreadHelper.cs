// Stand-in for Unity Thread Helper: Dispatcher.Dispatch runs the action on the frame loop, in the next Update of a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UnityThreadHelper
{
    public static UnityThreading.Dispatcher Dispatcher { get; } = new UnityThreading.Dispatcher();
}

namespace UnityThreading
{
    // The handle Dispatch hands back; src reads nothing of it.
    public sealed class Task
    {
    }

    public sealed class Dispatcher
    {
        private DispatcherRunner _runner;

        public Task Dispatch(Action action)
        {
            if (_runner == null)
            {
                var runnerObject = new GameObject("UnityThreadHelper");
                UnityEngine.Object.DontDestroyOnLoad(runnerObject);
                _runner = runnerObject.AddComponent<DispatcherRunner>();
            }

            _runner.Actions.Enqueue(action);
            return new Task();
        }
    }

    public sealed class DispatcherRunner : MonoBehaviour
    {
        internal readonly Queue<Action> Actions = new Queue<Action>();

        private void Update()
        {
            while (Actions.Count > 0)
            {
                Actions.Dequeue()();
            }
        }
    }
}
