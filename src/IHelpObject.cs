/*
 * Object that can show or hide help and join the help controller.
 */
using UnityEngine;

public interface IHelpObject
{
    bool HelpAvailable { get; }

    void ShowHelp();
    void HideHelp();
    void SubscribeToHelpController();
    void UnsubscribeFromHelpController();
}
