/*
 * Ad service contract: reward and interstitial ads report their outcome through optional success
 * and failure callbacks.
 */
using System;

namespace Advertisment
{
    public interface IAdService
    {
        event Action<bool> AdsStateChanged; 
        bool AdInProgress { get; } 
        void ShowRewardAd(Action onSuccess = null, Action onFailed = null);
        void ShowInterstitialAd(Action onSuccess = null, Action onFailed = null);
    }
}
