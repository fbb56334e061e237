using System;
using System.Collections.Generic;

/// <summary>
/// A system dialog as ISystemDialogService shows it: title, message, its buttons in order (one
/// for a message, two for a yes/no question) and what a dismiss without a button runs.
/// </summary>
public class MobileSystemDialog
{
    public MobileSystemDialog(string title, string message, List<MobileSystemDialogButton> buttons, Action onClose = null)
    {
        Title = title;
        Message = message;
        Buttons = buttons;
        OnClose = onClose;
    }

    public string Title { get; }

    public string Message { get; }

    public List<MobileSystemDialogButton> Buttons { get; }

    /// <summary>
    /// Runs when the dialog is dismissed without a button; may be null.
    /// </summary>
    public Action OnClose { get; }
}
