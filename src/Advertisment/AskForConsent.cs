using System;
using UnityEngine;

namespace Advertisment
{
    /// <summary>
    /// Asks the player for the ads consent on the AppodealAskForConsent screen and keeps the
    /// answer in prefs.
    /// </summary>
    public class AskForConsent : IAskForConsent
    {
        private const string ConsentPrefsKey = "Advertisment.Consent";

        private readonly PopupManager _popupManager;

        public AskForConsent(PopupManager popupManager)
        {
            _popupManager = popupManager;
        }

        public event Action<bool> OnConsentAnswer;

        public bool ConsentExists => PlayerPrefs.HasKey(ConsentPrefsKey);

        public bool ConsentResult => PlayerPrefs.GetInt(ConsentPrefsKey) == 1;

        /// <summary>
        /// The screen's close button calls back with the answer; the screen is closed, then the
        /// answer kept.
        /// </summary>
        public void Ask()
        {
            AppodealConsentPopupManagerCrutch._onAgreeCallback = () => Answer(true);
            AppodealConsentPopupManagerCrutch._onDisagreeCallback = () => Answer(false);
            _popupManager.ShowPopup(PopupId.AppodealAskForConsent);
        }

        public void SetConsentResult(bool result)
        {
            PlayerPrefs.SetInt(ConsentPrefsKey, result ? 1 : 0);
            OnConsentAnswer?.Invoke(result);
        }

        public bool IsAskingNeeded()
        {
            return !ConsentExists;
        }

        private void Answer(bool result)
        {
            _popupManager.ClosePopup();
            SetConsentResult(result);
        }
    }
}
