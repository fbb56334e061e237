using Games;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Analytics;
using DG.Tweening;
using Games.Road;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

/// <summary>
/// A selectable character. Dropping it on the car either selects it or opens the unlock popup for
/// its locked state.
/// </summary>
public class RoadCharacter : GameDragAndClickItem<CharacterID, RoadCar>
{
    [Inject] private readonly IDebugService _debugService;
    [Inject] private readonly PopupManager _popupManager;
    [Inject] private readonly SoundManager _soundManager;

    [SerializeField] private CharacterID character;
    public CharacterID Character => character;

    [SerializeField] private RoadCar _car;

    protected override CharacterID _id => character;

    [SerializeField] private Transform characterVisualParent;
    private List<tk2dSprite> charSprites;

    [SerializeField] private Transform wavingHand;
    [SerializeField] private float wavingHandEndDegree;
    private float wavingHandStartDegree;

    [SerializeField] private Transform timerObj;
    [SerializeField] private Transform adsObj;
    [SerializeField] private Transform inAppObj;
    [SerializeField] private TextMeshPro timerText;
    
    private bool chooseEnabled;

    protected override RoadCar Target => _car;
    
    /// <summary>
    /// Also toggles the collider, so a character that can't be chosen can't be touched at all.
    /// </summary>
    public bool ChooseEnabled
    {
        set
        {
            chooseEnabled = value;
            Collider.enabled = value;
        }
    }

    protected override void OnEnable()
    {
        _originPos = transform.localPosition;
        // The collider stays off until ChooseEnabled turns it on.
        Collider.enabled = false;
        _popupManager.OnPopupShow += OnPopupShow;
        _popupManager.OnPopupClose += OnPopupClose;
        CharacterConfig.OnConfigChanged += RebuildCharacter;
        
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        _popupManager.OnPopupShow -= OnPopupShow;
        _popupManager.OnPopupClose -= OnPopupClose;
        CharacterConfig.OnConfigChanged -= RebuildCharacter;
        
        base.OnDisable();
    }

    private bool _oldDragEnabled;
    
    private void OnPopupShow(PopupId popupID)
    {
        // Saved so OnPopupClose can restore the drag state.
        _oldDragEnabled = DragEnabled;
        DragEnabled = false;
    }

    private void OnPopupClose(PopupId popupID)
    {
        // After an unlock popup, the character is selected instead of re-enabling drag. The flag
        // is cleared so it applies to one close only.
        if (chooseCharacterAfterClosePopup)
        {
            DragEnabled = false;
            chooseCharacterAfterClosePopup = false;
            if (popupID == PopupId.OpenForAds || popupID == PopupId.OpenForInapp)
            {
                // Invoked by name, so renaming PlayForCharacter breaks this without a compile
                // error.
                Invoke("PlayForCharacter", 0.5f);
            }

        }
        else
        {
            DragEnabled = _oldDragEnabled;
        }
    }

    [NonSerialized, HideInInspector] public bool chooseCharacterAfterClosePopup;

    private void Start()
    {
        RebuildCharacter();
        wavingHandStartDegree = wavingHand.localEulerAngles.z;
    }

    private DateTime _lastRightActionTime;

    protected override void RightAction(RoadCar target)
    {
        // Ignores repeat drops within 0.5 s, so one gesture can't select twice or open two popups.
        if ((DateTime.Now - _lastRightActionTime).TotalSeconds < 0.5f)
            return;
        _lastRightActionTime = DateTime.Now;
        
        _debugService.Log("RIGHT ACTION", Color.green);

        CharacterConfig character = CharacterConfig.Config.Find(config => config.Character == this.character);
        if (character.Opened)
        {
            PlayForCharacter();
            return;
        }

        // Checked in the same order as RebuildCharacter (opened, cooldown, ads, in-app), so the
        // popup matches the badge shown.
        if (character.OnCooldown)
        {
            PopupFullVersion.characterForUnlock = this;
            _popupManager.ShowPopup(PopupId.OpenForInapp);
            
            _soundManager.PlayVoice("v_d_characterWithTimer");
        }
        else if (character.IsOpenForAds)
        {
            PopupFullVersionWithAds.characterForUnlock = this;
            _popupManager.ShowPopup(PopupId.OpenForAds);

        }
        else if (character.IsOpenForInApp)
        {
            PopupFullVersion.characterForUnlock = this;
            _popupManager.ShowPopup(PopupId.OpenForInapp);
            _soundManager.PlayVoice("v_d_popupFullVer");
        }

        // A locked character returns to its start spot after the popup opens.
        GoToOriginPos();
    }

    private IEnumerator CooldownTimer()
    {
        CharacterConfig character = CharacterConfig.Config.Find(config => config.Character == this.character);
        
        while (character.OnCooldown)
        {
            // TimeSpan.Minutes is 0–59, so only minutes and seconds are shown; 2 min 5 s reads
            // "02:05".
            timerText.text = $"{character.CooldownTime.Minutes:00}:{character.CooldownTime.Seconds:00}";
            
            yield return new WaitForSeconds(1f);
        }
        // Rebuilds once the cooldown ends, so the visuals match the new state.
        RebuildCharacter();
    }
    
    private void RebuildCharacter()
    {
        CharacterConfig character = CharacterConfig.Config.Find(config => config.Character == this.character);
        if (character.Opened)
        {
            // Sprites are gathered lazily and retried while none are found.
            if (charSprites.IsNullOrEmpty())
                charSprites = characterVisualParent.GetComponentsInChildren<tk2dSprite>().ToList();
            charSprites.ForEach(obj => obj.color = new Color(1, 1, 1, obj.color.a));
            
            adsObj.gameObject.SetActive(false);
            timerObj.gameObject.SetActive(false);
            inAppObj.gameObject.SetActive(false);
            
            // Drag stays on in every state; locked characters are handled in RightAction.
            DragEnabled = true;
        }
        else if (character.OnCooldown)
        {
            if (charSprites.IsNullOrEmpty())
                charSprites = characterVisualParent.GetComponentsInChildren<tk2dSprite>().ToList();
            // The dark tint marks the cooldown state; alpha is kept.
            charSprites.ForEach(obj => obj.color = new Color(0.23529412f, 0.14901961f, 0.09411765f, obj.color.a));
            
            adsObj.gameObject.SetActive(false);
            timerObj.gameObject.SetActive(true);
            inAppObj.gameObject.SetActive(false);
            
            // Started by name, so renaming CooldownTimer breaks this without a compile error.
            StartCoroutine("CooldownTimer");
            
            DragEnabled = true;
        }
        else if (character.IsOpenForAds)
        {
            if (charSprites.IsNullOrEmpty())
                charSprites = characterVisualParent.GetComponentsInChildren<tk2dSprite>().ToList();
            charSprites.ForEach(obj => obj.color = new Color(1, 1, 1, obj.color.a));
            
            adsObj.gameObject.SetActive(true);
            timerObj.gameObject.SetActive(false);
            inAppObj.gameObject.SetActive(false);
            
            DragEnabled = true;
        }
        else if (character.IsOpenForInApp)
        {
            if (charSprites.IsNullOrEmpty())
                charSprites = characterVisualParent.GetComponentsInChildren<tk2dSprite>().ToList();
            charSprites.ForEach(obj => obj.color = new Color(1, 1, 1, obj.color.a));
            
            adsObj.gameObject.SetActive(false);
            timerObj.gameObject.SetActive(false);
            inAppObj.gameObject.SetActive(true);
            
            DragEnabled = true;
        }
    }
    
    public void PlayForCharacter()
    {
        characterVisualParent.GetComponentsInChildren<tk2dSprite>().ToList()
            .ForEach(sprite => sprite.SetAlpha(0f, 0.25f));

        AnalyticsController.LogEventToAppMetrica("select_character", new List<string>
        {
            character.ToString(),
            "select"
        });

        // Once this is set, RoadCar.Compare rejects further characters.
        GameController.SelectedCharacter = character;
        RoadGameController.Instance.SelectCharacter(this);
    }

    public void WaveHandStart()
    {
        // Rotates to the end angle, then makes six 0.2 s yoyo swings of 10° from where it landed,
        // then returns to the rest angle.
        wavingHand.DOLocalRotate(Vector3.forward * wavingHandEndDegree, 0.5f)
            .OnComplete(() => wavingHand.DOLocalRotate(Vector3.forward * (wavingHand.localEulerAngles.z - 10),
                    0.2f).SetLoops(6, LoopType.Yoyo).SetEase(Ease.Linear)
                .OnComplete(() => wavingHand.DOLocalRotate(Vector3.forward * wavingHandStartDegree, 0.5f)));
    }

    public void WaveHandBreak()
    {
        // Stops any wave in progress so the return tween doesn't fight it.
        wavingHand.DOKill();
        wavingHand.DOLocalRotate(Vector3.forward * wavingHandStartDegree, 0.5f);
    }
}
