/*
 * MonoBehaviour whose Start and Update callbacks contain no code.
 */
using UnityEngine;

public class PopupSettingsAutoscroller : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
