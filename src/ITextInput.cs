/*
 * Text input that Zenject ticks as an ITickable. StartInput takes a listener and optional start
 * text, and events report the entered text and listener activation changes.
 */
using System;
using Zenject;

public interface ITextInput : ITickable
{
	event Action<string> OnInput;
	event Action<AbstactTextInputListener> OnActivate;
	event Action<AbstactTextInputListener> OnDeactivate;

	void StartInput(AbstactTextInputListener textInputListener, string startText = "");
	void StopInput();
	void SetText(string text);
}
