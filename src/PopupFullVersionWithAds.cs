/*
 * Offers a rewarded video that unlocks the character held in the static characterForUnlock, and
 * also handles an in-app purchase made while it is open. On show it checks connectivity and ad
 * availability right away and then once per second, switching a disabled-button overlay and a
 * pulsing scale tween on the ads button. A watch request checks the connection first and then
 * shows a rewarded ad tagged with rewardTag. The reward event only sets flags; the unlock itself
 * runs when the rewarded ad closes. The static character is cleared on disable, so it must be set
 * before each show.
 */
using Analytics;
using DG.Tweening;
using Games;
using Games.Road;
using InAppPurchasing;
using System;
using UnityEngine;
using Zenject;

public class PopupFullVersionWithAds : PopupScreenWindow
{
  /// <summary>
  /// Sent with the rewarded ad request and compared in OnRewardRecieved, so rewards granted for
  /// other ads are ignored.
  /// </summary>
  private static string rewardTag = "Advertisment.UnlockCharacter";
  private const string VoiceTag = "VoicePopup";

  [Inject] private readonly AnalyticsBaseEventsSender _baseEventsSender;
  [Inject] private readonly AdvertismentController _advertismentController;
  [Inject] private readonly IInternetConnection _internetConnection;
  [Inject] private readonly SoundManager _soundManager;
  [Inject] private readonly PopupManager _popupManager;
  [Inject] private readonly InAppController _inAppController;

  /// <summary>
  /// Set by callers before the popup opens and read when the reward ad closes or a purchase
  /// succeeds.
  /// </summary>
  public static RoadCharacter characterForUnlock;

  [SerializeField] private Transform adsPulseButton;
  [SerializeField] private Transform disabledButton;

  /// <summary>
  /// Set by the reward event and consumed by the close event, so the unlock runs once per reward.
  /// </summary>
  private bool _takeRewardAfterCloseAds;
  /// <summary>
  /// Stays true after a reward and blocks further ad requests from this popup.
  /// </summary>
  private bool _popupResultSuccess;

  private System.Collections.Generic.List<string> _popupShowVoice = new System.Collections.Generic.List<string>
  {
    "v_d_popupReward1",
    "v_d_popupReward2"
  };

  protected override void OnShow(Action callback)
  {
    // Runs the check at once so the button state is right as soon as the popup opens;
    // InvokeRepeating then repeats it every second.
    AdvertismentCheckerLoop();
    InvokeRepeating(nameof(AdvertismentCheckerLoop), 0f, 1f);
    // The voice line plays only when the device is online.
    if (_internetConnection.IsInternetExists)
    {
      _soundManager.PlayVoice(_popupShowVoice.GetRandomItem(), VoiceTag);
    }
    
    base.OnShow(callback);
  }
  protected override void OnHide(Action callback)
  {
    base.OnHide(callback);
    _soundManager.StopSound(SoundKeyType.tag, VoiceTag);
  }

  /// <summary>
  /// Only records the reward; unlocking waits for OnAdvertismentClose, so it happens after the ad
  /// has closed.
  /// </summary>
  private void OnRewardRecieved(int amount, string tag)
  {
    if (tag == rewardTag)
    {
      _takeRewardAfterCloseAds = true;
      _popupResultSuccess = true;
    }
  }

  private void OnAdvertismentClose(Advertisment.AdType adType)
  {
    // Needs both a rewarded ad closing and a pending reward; the flag is cleared first, so a
    // repeated close event cannot unlock twice.
    if (adType == Advertisment.AdType.Rewarded && _takeRewardAfterCloseAds)
    {
      _takeRewardAfterCloseAds = false;
      
      CharacterConfig.Config.Find(conf => conf.Character == characterForUnlock.Character).OpenForAds();
      CharacterConfig.ManualUpdate();
      BaseGameController<RoadGameController>.Instance.RestrictSelectCharacter();
      characterForUnlock.chooseCharacterAfterClosePopup = true;
      // The popup closes half a second after the unlock.
      Invoke(nameof(HidePopup), 0.5f);
    }
  }

  private void HidePopup()
  {
    _popupManager.ClosePopup();
  } 

  private void ShowRewardedVideoAds()
  {
    // Once a reward has been granted, further taps do nothing.
    if(_popupResultSuccess)
        return;
    
    _soundManager.StopSound(SoundKeyType.tag, VoiceTag);
    // The ad is shown only from the success callback; on failure the button pulse stops.
    _internetConnection.CheckConnection(OnAdvertismentInternetSuccess, OnAdvertismentInternetFailed, LostInternetMessage.watchAds);
  }

  private void AdvertismentCheckerLoop()
  {
    _internetConnection.CheckConnection(AdvertismentCheckerInternetSuccess, AdvertismentCheckerInternetFailed, LostInternetMessage.none);
  }

  private void OnAdvertismentInternetSuccess()
  {
    // All three outcomes are only logged; nothing on screen changes here.
    if (_advertismentController.IsAvailable(Advertisment.AdType.Rewarded))
    {
      if (_advertismentController.Show(Advertisment.AdType.Rewarded, rewardTag))
      {
        Debug.Log("real show ads");
      }
      else
      {
        Debug.Log("something fail");
      }
    }
    else
    {
      Debug.Log("!available");
    }
  }

  private void PulseAdsButton()
  {
    // Loops forever (-1 loops, yoyo) between scale 1 and 1.1 every 0.5 s; the IsTweening check
    // keeps the once-per-second checker from stacking tweens.
    if (!DOTween.IsTweening(adsPulseButton))
    {
      adsPulseButton.DOScale(Vector3.one * 1.1f, 0.5f).SetEase(Ease.InOutCubic)
        .SetLoops(-1, LoopType.Yoyo);
    }
  }

  private void DisablePulseAdsButton()
  {
    if (DOTween.IsTweening(adsPulseButton))
    {
      // Kill the endless loop first, then ease back to scale 1 over 0.1 s.
      adsPulseButton.DOKill();
      adsPulseButton.DOScale(Vector3.one, 0.1f).SetEase(Ease.OutCubic);
    }
  }

  private void OnAdvertismentInternetFailed()
  {    
    DisablePulseAdsButton();
  }
  
  private void AdvertismentCheckerInternetSuccess()
  {  
    if (_advertismentController.IsAvailable(Advertisment.AdType.Rewarded) && _internetConnection.IsInternetExists)
    {
      disabledButton.gameObject.SetActive(false);
      PulseAdsButton();
    }
    else
    {
      disabledButton.gameObject.SetActive(true);
      DisablePulseAdsButton();
    }
  }

  /// <summary>
  /// Shows the overlay without touching the pulse tween.
  /// </summary>
  private void AdvertismentCheckerInternetFailed()
  {
    if (disabledButton.gameObject.activeSelf == false)
    {
      disabledButton.gameObject.SetActive(true);
    }
  }

  private void TapPurchaseButton()
  {
    _soundManager.StopSound(SoundKeyType.tag, VoiceTag);
  }

  private void OnPurchaseSuccess(InAppProduct product)
  {
    // The popup closes even when no character is pending; the character steps below need a
    // non-null characterForUnlock.
    CharacterConfig.PurchaseSuccess();
    _popupManager.ClosePopup();
    if(characterForUnlock == null)
      return;
    
    BaseGameController<RoadGameController>.Instance.RestrictSelectCharacter();
    characterForUnlock.chooseCharacterAfterClosePopup = true;
  }
  
  private void OnEnable()
  {
    // Handlers are attached only while the component is enabled and detached in OnDisable.
    _advertismentController.OnRewardRecieved += OnRewardRecieved;
    _advertismentController.OnClosed += OnAdvertismentClose;
    _inAppController.OnPurchaseSuccesses += OnPurchaseSuccess;
  }

  private void OnDisable()
  {
    _advertismentController.OnRewardRecieved -= OnRewardRecieved;
    _advertismentController.OnClosed -= OnAdvertismentClose;
    _inAppController.OnPurchaseSuccesses -= OnPurchaseSuccess;
    // Clearing the static means every later show needs a new target character.
    characterForUnlock = null;
  }
}
