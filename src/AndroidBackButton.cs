/*
 * Each frame, raises the static OnBackButtonClick event when Escape is pressed and at least one
 * handler is subscribed.
 */
using System;
using UnityEngine;

public class AndroidBackButton : SingletonMonoBehaviour<AndroidBackButton>
{
    public static event Action OnBackButtonClick;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && OnBackButtonClick != null)
        {
            OnBackButtonClick();
        }
    }
}
