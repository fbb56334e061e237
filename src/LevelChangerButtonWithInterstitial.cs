/*
 * Loads this button's level and shows an interstitial ad on every third load, counted across all
 * instances because the tap counter is static.
 */
using UnityEngine;
using Advertisment;
using Zenject;

public class LevelChangerButtonWithInterstitial : LevelChangerButton
{
    private static int taps = 0;

    [Inject]
    private AdvertismentController _advertismentController;

    [Inject]
    private IAdsService _adsService;

    /// <summary>
    /// Once set, nothing in this class clears the flag, so each instance starts at most one load.
    /// </summary>
    private bool buttonProtection = false;

    protected override void LoadLevel()
    {
        if (buttonProtection)
        {
            return;
        }
        buttonProtection = true;
        taps++;
        LevelChanger.Instance.StartLoadLevel(this.LevelId, true);

        // Example: taps 1 and 2 show nothing, tap 3 shows an ad, tap 6 shows the next.
        if (taps % 3 == 0)
        {
            _adsService.ShowInterstitialAd();
        }
    }
}
