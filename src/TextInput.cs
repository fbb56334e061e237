using System;
using UnityEngine;

/// <summary>
/// The text input over the device's on-screen keyboard: StartInput opens the keyboard for one
/// listener, each frame's Tick hands a changed text to OnInput, and the keyboard's close (done,
/// cancelled or lost) ends the input with OnDeactivate.
/// </summary>
public class TextInput : ITextInput
{
    public event Action<string> OnInput = text => { };
    public event Action<AbstactTextInputListener> OnActivate = textInputListener => { };
    public event Action<AbstactTextInputListener> OnDeactivate = textInputListener => { };

    private TouchScreenKeyboard _keyboard;
    private AbstactTextInputListener _textInputListener;
    private string _text;

    public void StartInput(AbstactTextInputListener textInputListener, string startText = "")
    {
        // The keyboard of an earlier listener closes; OnActivate tells that listener to let go.
        if (_keyboard != null)
        {
            _keyboard.active = false;
        }

        _textInputListener = textInputListener;
        _text = startText;
        _keyboard = TouchScreenKeyboard.Open(startText);
        OnActivate(textInputListener);
    }

    public void StopInput()
    {
        if (_keyboard == null)
        {
            return;
        }

        _keyboard.active = false;
        _keyboard = null;
        var textInputListener = _textInputListener;
        _textInputListener = null;
        OnDeactivate(textInputListener);
    }

    /// <summary>
    /// Puts the text into the open keyboard; the next Tick hands it on.
    /// </summary>
    public void SetText(string text)
    {
        if (_keyboard != null)
        {
            _keyboard.text = text;
        }
    }

    public void Tick()
    {
        if (_keyboard == null)
        {
            return;
        }

        // The text typed up to the close is handed on before the input ends.
        if (!string.Equals(_keyboard.text, _text))
        {
            _text = _keyboard.text;
            OnInput(_text);
        }

        if (_keyboard.status != TouchScreenKeyboard.Status.Visible)
        {
            StopInput();
        }
    }
}
