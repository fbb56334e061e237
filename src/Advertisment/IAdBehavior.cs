/*
 * Declares the contract for an ad provider: Init starts it, IsAvailable, Show and Hide each take
 * an AdType, and events report init, load, failed load, show, click, close and finish per AdType.
 * Rewards come through a separate event that carries an amount and a name.
 */
using System;

namespace Advertisment
{
    public delegate void OnRewardRecievedDelegate(int amount, string name);

    public enum AdType
    {
        Banner_bottom,
        Banner_top,
        Rewarded,
        Nonskipable,
        Skipable,
        Interstitial
    }

    public interface IAdBehavior
    {
        event Action OnAdvertismentInit;

        event Action<AdType> OnLoaded;

        event Action<AdType> OnFailedLoad;
        event Action<AdType> OnClosed;
        event Action<AdType> OnFinished;

        event Action<AdType> OnShowed;
        event Action<AdType> OnClicked;

        event OnRewardRecievedDelegate OnRewardRecieved;

        void Init();

        bool IsAvailable(AdType adType);

        bool Show(AdType adType, string tag = "");

        void Hide(AdType adType);
    }
}
