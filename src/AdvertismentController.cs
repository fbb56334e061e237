using System;
using Advertisment;

/// <summary>
/// The game's entry to ads: hands each request to the ad behavior bound with it and passes its
/// events on. Once AdsDisabled is set, nothing is available and nothing is shown.
/// </summary>
public class AdvertismentController
{
    public event Action<AdType> OnClosed;
    public event Action<AdType> OnFailedLoad;
    public event OnRewardRecievedDelegate OnRewardRecieved;

    private readonly IAdBehavior _adBehavior;

    public AdvertismentController(IAdBehavior adBehavior)
    {
        _adBehavior = adBehavior;
        _adBehavior.OnClosed += adType => OnClosed?.Invoke(adType);
        _adBehavior.OnFailedLoad += adType => OnFailedLoad?.Invoke(adType);
        _adBehavior.OnRewardRecieved += (amount, name) => OnRewardRecieved?.Invoke(amount, name);
        _adBehavior.Init();
    }

    public bool AdsDisabled { get; set; }

    public bool IsAvailable(AdType adType)
    {
        return !AdsDisabled && _adBehavior.IsAvailable(adType);
    }

    public bool Show(AdType adType, string tag = "")
    {
        return !AdsDisabled && _adBehavior.Show(adType, tag);
    }

    public void Hide(AdType adType)
    {
        _adBehavior.Hide(adType);
    }
}
