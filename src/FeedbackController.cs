using System;
using Localization;
using UnityEngine;
using Zenject;

/// <summary>
/// Feedback by mail: OpenMailTemplate opens the device's mail with a mailto address. Once a
/// feedback mail has been opened the feedback request counts as done (kept in prefs).
/// </summary>
public class FeedbackController
{
    [Inject] private readonly ILocalizationController _localizationController;

    private readonly SerializedPrefsBool _feedbackRequestSuccess = new SerializedPrefsBool("Feedback.RequestSuccess", false);

    public bool FeedbackRequestSuccess
    {
        get { return _feedbackRequestSuccess.Value; }
    }

    public void OpenMailTemplate(string to, string subject, string body)
    {
        _feedbackRequestSuccess.Value = true;
        Application.OpenURL("mailto:" + to + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
    }

    /// <summary>
    /// The subject of a mail from the rate popup, e.g. "Picnic 1.0: rate feedback".
    /// </summary>
    public string GetRateFeedbackSubject()
    {
        return GetFeedbackSubject() + ": rate feedback";
    }

    /// <summary>
    /// The subject of a mail from the feedback button, e.g. "Picnic 1.0".
    /// </summary>
    public string GetFeedbackSubject()
    {
        return _localizationController.GetText("Common.AppName") + " " + Application.version;
    }

    /// <summary>
    /// The user's text, then what support needs to know of the device.
    /// </summary>
    public string GetFeedbackBody(string text)
    {
        return text + "\n\n" + "Version: " + Application.version + "\n" + "Platform: " + Application.platform + "\n" + "Language: " + Application.systemLanguage;
    }
}
