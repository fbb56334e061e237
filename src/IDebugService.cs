/*
 * Logging service with an optional tag and color that raises OnLog and is initialized and disposed
 * through Zenject.
 */
using System;
using UnityEngine;

public interface IDebugService : Zenject.IInitializable, IDisposable
{
    event Action<string> OnLog;

    void Log(string message);
    void Log(string message, Color color);
    void Log(string tag, string message);
    void Log(string tag, string message, Color color);
}
