/// <summary>
/// Runs this button's Action on an Escape press reported by AndroidBackButton, subscribing only
/// while enabled and ignoring presses while a popup is open.
/// </summary>
public class LevelChangerBackButton : LevelChangerButton
{
    protected override void OnEnable()
    {
        base.OnEnable();

        AndroidBackButton.OnBackButtonClick += BackButtonAction;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        AndroidBackButton.OnBackButtonClick -= BackButtonAction;
    }

    private void BackButtonAction()
    {
        if (!PopupManager.Instance.IsPopupOpened)
        {
            Action();
        }
    }
}
