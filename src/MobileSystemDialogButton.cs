using System;

/// <summary>
/// A button of a MobileSystemDialog: its text and what a press runs (null runs nothing: the
/// store's OK buttons only close the dialog).
/// </summary>
public class MobileSystemDialogButton
{
    public MobileSystemDialogButton(string text, Action action)
    {
        Text = text;
        Action = action;
    }

    public string Text { get; }

    public Action Action { get; }
}
