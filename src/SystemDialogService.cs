using System;

/// <summary>
/// Shows a MobileSystemDialog as the device's native dialog: one button as a message, two as a
/// yes/no dialog whose YES is the first button and NO the second; any other answer is a dismiss.
/// </summary>
public class SystemDialogService : ISystemDialogService
{
    public void Show(MobileSystemDialog mobileSystemDialog)
    {
        var buttons = mobileSystemDialog.Buttons;
        if (buttons.Count == 1)
        {
            var message = new MobileNativeMessage(mobileSystemDialog.Title, mobileSystemDialog.Message, buttons[0].Text);
            message.OnComplete += () => Run(buttons[0].Action);
            return;
        }

        var dialog = new MobileNativeDialog(mobileSystemDialog.Title, mobileSystemDialog.Message, buttons[0].Text, buttons[1].Text);
        dialog.OnComplete += result =>
        {
            switch (result)
            {
                case MNDialogResult.YES:
                    Run(buttons[0].Action);
                    break;
                case MNDialogResult.NO:
                    Run(buttons[1].Action);
                    break;
                default:
                    Run(mobileSystemDialog.OnClose);
                    break;
            }
        };
    }

    private static void Run(Action action)
    {
        if (action != null)
        {
            action();
        }
    }
}
