/*
 * Requests a 60 fps target once, when the component starts.
 */
using UnityEngine;

public class FrameRateUnlocker : MonoBehaviour
{
    void Start()
    {
        Application.targetFrameRate = 60;
    }
}
