/*
 * Button that, when pressed, takes focus from the shared injected text input and mirrors what is
 * typed into its own Text. Activating subscribes to the input's OnInput and then starts input with
 * the current text. The input's activate and deactivate broadcasts make every other listener drop
 * focus, so one listener holds input at a time.
 */
using System;
using UnityEngine;
using Zenject;

public abstract class AbstactTextInputListener : AbstractButton
{
    [Inject] protected readonly ITextInput _textInput;

    [SerializeField] protected GameObject _emptyDisplayText;

    private bool _activated;
    protected string _text;

    protected abstract void SetText(string text);

    /// <summary>
    /// The events start with empty handlers so they can be raised without a null check.
    /// </summary>
    public event Action<string> OnTextChanged = (text) => { };
    public event Action OnFocusEnable = () => { };
    public event Action OnFocusDisable = () => { };

    public string Text
    {
        get { return _text; }
        set
        {
            // Assigning the same text again returns early, so neither SetText nor OnTextChanged
            // fires twice.
            if (string.Equals(_text, value))
            {
                return;
            }

            _text = value;

            if (_emptyDisplayText != null)
            {
                // The placeholder object shows only while the text is null or empty.
                _emptyDisplayText.SetActive(string.IsNullOrEmpty(value));
            }

            SetText(value);
            OnTextChanged(value);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        _textInput.OnActivate += ActivateHandler;
        _textInput.OnDeactivate += DeactivateHandler;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        _textInput.OnActivate -= ActivateHandler;
        _textInput.OnDeactivate -= DeactivateHandler;
        // Dropping focus here keeps a disabled listener from staying subscribed to input.
        Deactivate();
    }

    private void ActivateHandler(AbstactTextInputListener textInputListener)
    {
        if (textInputListener != this)
        {
            Deactivate();
        }
    }

    private void DeactivateHandler(AbstactTextInputListener textInputListener)
    {
        if (textInputListener == this)
        {
            Deactivate();
        }
    }

    private void InputHandler(string text)
    {
        Text = text;
    }

    public void Activate()
    {
        if (_activated)
        {
            return;
        }

        _activated = true;
        _textInput.OnInput += InputHandler;
        OnFocusEnable();
        _textInput.StartInput(this, Text);
    }

    public void Deactivate()
    {
        if (!_activated)
        {
            return;
        }

        _activated = false;
        _textInput.OnInput -= InputHandler;
        OnFocusDisable();
    }

    protected override void ButtonAction()
    {
        Activate();
    }
}
