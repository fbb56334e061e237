/*
 * Popup-opening button for the full version. It hides itself in Premium or AdsOnly builds, when
 * everything is already unlocked, or when an unlock-all event fires while it is enabled. Otherwise
 * it pulses every ten seconds through a self-rescheduling Invoke. A click plays a voice line and
 * ducks the music to half volume when the voice and music groups are both on.
 */
using DG.Tweening;
using UnityEngine;
using Common.ContentService;
using Zenject;

public class FullVersionButtonSound : PopupOpenButton
{
    [Inject] private readonly SoundManager _soundManager;
    [Inject] private readonly IContentService _contentService;
    
    protected override void OnEnable()
    {
        base.OnEnable();
        
        _contentService.OnUnlockAll += UnlockAllHandler;
    }
    
    protected override void OnDisable()
    {
        base.OnDisable();
        
        _contentService.OnUnlockAll -= UnlockAllHandler;
        
        // Cancels the pending Pulse call while the button is disabled.
        CancelInvoke("Pulse");
    }
    
    private void UnlockAllHandler()
    {
        gameObject.SetActive(false);
    }

    private void Start()
    {
        if(_contentService.BuildType == BuildType.Premium || _contentService.BuildType == BuildType.AdsOnly || _contentService.IsUnlockAll)
        {
            gameObject.SetActive(false);
            return;
        }
        
        Invoke("Pulse", 10f);
    }

    private void Pulse()
    {
        // Six yoyo loops of 0.3 s give three grow-and-shrink cycles lasting 1.8 s, after which the
        // next 10 s wait is scheduled.
        transform.DOScale(Vector3.one * 1.15f, 0.3f).SetEase(Ease.InOutCubic)
            .SetLoops(6, LoopType.Yoyo).OnComplete(()=>
            {
                Invoke("Pulse", 10f);
            });
    }

    protected override void ButtonAction()
    {
        base.ButtonAction();
        
        if (_soundManager.GetSoundGroupState(SoundGroup.Voice) && _soundManager.GetSoundGroupState(SoundGroup.Music))
        {
            _soundManager.ChangeSoundVolume(SoundKeyType.tag, "music", 0.5f, 0.1f);
        }
        
        _soundManager.PlayVoice("v_d_popupFullVer", "Voice", () =>
        {
            _soundManager.ChangeSoundVolume(SoundKeyType.tag, "music", 1f, 0.1f);
        });
    }
}
