/*
 * A push-permission prompt that plays a voice clip on show, marks the request as shown through
 * LocalPushRequestChecker, and stops the clip on hide. A static action registered with
 * SetDestroyAction runs the next time the popup is disabled.
 */
using System;

public class PopupPushRequest : PopupScreenWindow
{
    [Zenject.Inject] private readonly SoundManager _soundManager;
    [Zenject.Inject] private readonly LocalPushRequestChecker _localPushRequestChecker;

    private static Action onDestroy;

    public static void SetDestroyAction(Action newOnDestroyAction)
    {
        onDestroy = newOnDestroyAction;
    }

    private void OnDisable()
    {
        if (onDestroy != null)
        {
            onDestroy();
            // Cleared after running, so each registration fires once.
            onDestroy = null;
        }
    }

    private void NoButtonPressed()
    {
    }

    protected override void OnShow(Action callback)
    {
        base.OnShow(callback);
        _soundManager.PlayVoice("v_d_popupPush");
        _localPushRequestChecker.SetShowed();
    }

    protected override void OnHide(Action callback)
    {
        base.OnHide(callback);
        _soundManager.StopSound(SoundKeyType.key, "v_d_popupPush", 0.2f);
    }
}
