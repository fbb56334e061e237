/*
 * Parental gate contract with a question text, a bool result event and a transition-guard call.
 */
using System;

public interface IParentalControl 
{
	event Action<bool> OnParentalControlResult;
	string Question { get; }
    void ControlTransition(Action transition, Action parentalControl);
}
