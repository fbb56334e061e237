/*
 * Keeps the device screen from dimming or sleeping from Start onward.
 */
using UnityEngine;

public class ScreenSleepDisabler : MonoBehaviour {
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
}
