using UnityEngine;

/// <summary>
/// Keeps the screen on for the whole run: made at install (NonLazy in GlobalInstaller).
/// </summary>
public class ScreenNeverSleep
{
    public ScreenNeverSleep()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
}
