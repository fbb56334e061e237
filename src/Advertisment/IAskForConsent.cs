/*
 * Consent flow contract: a stored yes/no result, a check for whether asking is needed, and a bool
 * answer event.
 */
using System;

namespace Advertisment
{
    public interface IAskForConsent
    {
        event Action<bool> OnConsentAnswer;

        bool ConsentExists { get; }
        bool ConsentResult { get; }

        void Ask();
        void SetConsentResult(bool result);
        bool IsAskingNeeded();
    }
}
