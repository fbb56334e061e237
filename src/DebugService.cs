using System;
using UnityEngine;

/// <summary>
/// The game's debug log: every line goes to the engine log and to OnLog (CheatPanel's console).
/// A tag leads the line in brackets, a colour wraps it in a rich-text color tag.
/// </summary>
public class DebugService : IDebugService
{
    public event Action<string> OnLog;

    public void Initialize()
    {
    }

    public void Log(string message)
    {
        Debug.Log(message);
        OnLog?.Invoke(message);
    }

    public void Log(string message, Color color)
    {
        Log(Paint(message, color));
    }

    public void Log(string tag, string message)
    {
        Log($"[{tag}] {message}");
    }

    public void Log(string tag, string message, Color color)
    {
        Log($"[{tag}] {Paint(message, color)}");
    }

    /// <summary>
    /// The listeners go with the container that bound this service.
    /// </summary>
    public void Dispose()
    {
        OnLog = null;
    }

    private static string Paint(string message, Color color)
    {
        return $"<color=#{ColorUtility.ToHtmlStringRGB(color)}>{message}</color>";
    }
}
