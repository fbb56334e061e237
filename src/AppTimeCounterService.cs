/*
 * Measures play time from unscaled frame time, with a per-session counter kept in memory and a
 * cumulative total kept in persisted prefs. On pause, the session length is stored as the last
 * session. Resuming more than two minutes later fires OnSessionInterrupt with that length in
 * minutes and restarts the session counter. Initialize fires the same event at startup when the
 * stored last session exceeds one second.
 */
using System;
using UnityEngine;
using Zenject;


public class AppTimeCounterService : MonoBehaviour, IInitializable
{
    private const float _timeToResetSession = 2 * 60f;

    private DateTime _appSuspendTime;
    
    private readonly SerializedPrefsFloat _totalSessionTimer = new SerializedPrefsFloat("Common.TotalSessionTimer", 0);
    private readonly SerializedPrefsFloat _lastSessionTimer = new SerializedPrefsFloat("Common.LastSessionTimer", 0);
    
    private float _currentSessionTimer;

    public event Action<float> OnSessionInterrupt;
    public float TotalSessionTimer => _totalSessionTimer.Value;
    public float TotalSessionTimerMin => TotalSessionTimer / 60f;
    public float LastSessionTimer => _lastSessionTimer.Value;
    public float LastSessionTimerMin => LastSessionTimer / 60f;
    public float CurrentSessionTimer => _currentSessionTimer;

    public void Initialize()
    {
        if (_lastSessionTimer.Value > 1f)
        {
            this.OnSessionInterrupt?.Invoke(LastSessionTimerMin);
        }
    }
    
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            _appSuspendTime = DateTime.UtcNow;
            
            _lastSessionTimer.Value = _currentSessionTimer;
        }
        else
        {
            // The absolute value makes the subtraction order irrelevant, so a 150-second absence
            // exceeds the 120-second limit while 90 seconds keeps the session running.
            if (Mathf.Abs((float)(_appSuspendTime - DateTime.UtcNow).TotalSeconds) > _timeToResetSession)
            {
                this.OnSessionInterrupt?.Invoke(LastSessionTimerMin);
                
                ResetSessionTimeService();
            }
        }
    }

    private void ResetSessionTimeService()
    {
        _currentSessionTimer = 0f;
    }
    
    private void Update()
    {
        _currentSessionTimer += Time.unscaledDeltaTime;
        _totalSessionTimer.Value += Time.unscaledDeltaTime;
    }
}
