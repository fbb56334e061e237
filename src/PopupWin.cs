using System;
using Zenject;

/// <summary>
/// The win popup after a mini-game (PopupId.MiniGameWin). Once it is closed, LevelToReturn loads.
/// </summary>
public class PopupWin : PopupScreenWindow
{
    /// <summary>
    /// Static, set by the game before the popup shows.
    /// </summary>
    public static LevelId LevelToReturn;

    [Inject] private readonly LevelChanger _levelChanger;

    protected override void OnHide(Action callback)
    {
        base.OnHide(() =>
        {
            callback();
            _levelChanger.StartLoadLevel(LevelToReturn);
        });
    }
}
