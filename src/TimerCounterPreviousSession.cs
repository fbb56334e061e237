/*
 * Counts unscaled seconds since this launch and saves the running total to prefs each time the app
 * pauses. On the next start, a saved value above zero is reported to analytics in whole minutes.
 */
using UnityEngine;
using System.Collections.Generic;
using Analytics;

public class TimerCounterPreviousSession : SingletonMonoBehaviour<TimerCounterPreviousSession>
{
    private float _previousSessionTime;

    private SerializedPrefsFloat _previousSessionTimePrefs;

    /// <summary>
    /// Lazily creates the prefs wrapper on first get or set, so it works even before Start.
    /// </summary>
    public float TimeInSecondsPreviousSession
    {
        get
        {
            if (_previousSessionTimePrefs == null)
            {
                _previousSessionTimePrefs = new SerializedPrefsFloat("Common.PreviousSession");
            }
            return _previousSessionTimePrefs.Value;
        }
        private set
        {
            if (_previousSessionTimePrefs == null)
            {
                _previousSessionTimePrefs = new SerializedPrefsFloat("Common.PreviousSession");
            }
            _previousSessionTimePrefs.Value = value;
        }
    }

    private void Start()
    {
        // Counting restarts at zero each launch; the previous session's value is only read here.
        _previousSessionTime = 0;
        if (TimeInSecondsPreviousSession > 0)
        {
            // Rounded up: 61 seconds reports 2 minutes, 60 seconds reports 1.
            float time = Mathf.Ceil(TimeInSecondsPreviousSession / 60);
            AnalyticsController.LogEventToAppMetrica("time_session", new List<string> { time.ToString() });
        }
    }

    private void Update()
    {
        // Unscaled time keeps counting while timeScale is zero.
        _previousSessionTime += Time.unscaledDeltaTime;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // Each pause overwrites the stored value with the total since launch, so the last
            // pause before quitting decides what the next launch reports.
            TimeInSecondsPreviousSession = _previousSessionTime;
        }
    }
}
