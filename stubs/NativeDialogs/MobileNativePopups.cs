// Stand-in for the Mobile Native Popups plugin: dialogs are recorded, none is drawn; the host presses their buttons through NativeDialogs.Press.
using System;
using System.Collections.Generic;
using System.Linq;

public sealed class NativeDialog
{
    private readonly Action<MNDialogResult> _complete;

    internal NativeDialog(string title, string message, string[] buttons, Action<MNDialogResult> complete)
    {
        Title = title;
        Message = message;
        Buttons = buttons;
        _complete = complete;
    }

    public string Title { get; }
    public string Message { get; }
    public IReadOnlyList<string> Buttons { get; }
    public bool Answered { get; private set; }

    internal void Answer(MNDialogResult result)
    {
        Answered = true;
        _complete(result);
    }
}

public static class NativeDialogs
{
    // Every dialog shown, in order.
    public static List<NativeDialog> Shown { get; } = new List<NativeDialog>();

    // The latest dialog not answered yet, or null.
    public static NativeDialog Open => Shown.LastOrDefault(dialog => !dialog.Answered);

    // Answers the open dialog: YES or NO for its buttons, CLOSED when dismissed; a message takes any result as its one button.
    public static void Press(MNDialogResult result)
    {
        var dialog = Open ?? throw new InvalidOperationException("No native dialog is open.");
        dialog.Answer(result);
    }
}

public class MobileNativeDialog
{
    public event Action<MNDialogResult> OnComplete;

    public MobileNativeDialog(string title, string message, string yes, string no)
    {
        NativeDialogs.Shown.Add(new NativeDialog(title, message, new[] { yes, no }, result => OnComplete?.Invoke(result)));
    }
}

public class MobileNativeMessage
{
    public event Action OnComplete;

    public MobileNativeMessage(string title, string message, string ok)
    {
        NativeDialogs.Shown.Add(new NativeDialog(title, message, new[] { ok }, result => OnComplete?.Invoke()));
    }
}
