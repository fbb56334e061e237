/*
 * Accumulates unscaled play time across launches by seeding a counter from prefs at start and
 * writing it back on every pause.
 */
using UnityEngine;

public class TimerCounterToFirstInapp : SingletonMonoBehaviour<TimerCounterToFirstInapp>
{
    private float _timeBeforeFirstInapp;
    private SerializedPrefsFloat _timeBeforeFirstInAppPrefs;

    public float TimeInSecondsBeforeInApp
    {
        get
        {
            if (_timeBeforeFirstInAppPrefs == null)
            {
                _timeBeforeFirstInAppPrefs = new SerializedPrefsFloat("Common.TimeBeforeFirstInApp");
            }
            return _timeBeforeFirstInAppPrefs.Value;
        }
        private set
        {
            if (_timeBeforeFirstInAppPrefs == null)
            {
                _timeBeforeFirstInAppPrefs = new SerializedPrefsFloat("Common.TimeBeforeFirstInApp");
            }
            // Only larger values are written, so the stored time never decreases.
            if (value > _timeBeforeFirstInAppPrefs.Value)
            {
                _timeBeforeFirstInAppPrefs.Value = value;
            }
        }
    }

    private void Start()
    {
        // Continues from the stored total: 120 stored plus 30 seconds played gives 150 at the next
        // pause.
        _timeBeforeFirstInapp = TimeInSecondsBeforeInApp;
    }

    private void Update()
    {
        // Unscaled time keeps counting while timeScale is zero.
        _timeBeforeFirstInapp += Time.unscaledDeltaTime;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            TimeInSecondsBeforeInApp = _timeBeforeFirstInapp;
        }
    }
}
