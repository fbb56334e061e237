/*
 * Runs a tap-to-pump tire minigame. MoveFatherOutOfCar fades out the in-car sprite, slides the
 * progress bar in and then opens input and help. Each tap counts toward _countTapsToFix, refreshes
 * the bar and fires the "doWork" trigger. A tap made while that animation runs is held as one
 * pending tap and doubles the animator speed. AnimationComplete replays a pending tap or, once the
 * target is reached, plays the happy reaction. On the following completion it resets the count and
 * runs MoveFatherInCar, which raises OnTireFix. While enabled, the object is listed in
 * HelpController.HelpObjects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Zenject;
using UnityEngine;

public class RoadPapaAnimationController : AbstractButton, IHelpObject
{
    [Inject]        private readonly SoundManager _soundManager;
    [SerializeField] private tk2dUIProgressBar _progressBar;
    [SerializeField] private TMPro.TextMeshPro _pimpCounterVisualizer;
    [SerializeField] private tk2dSprite _papaInCar;
    [SerializeField] private List<tk2dSprite>   _fatherOutOfCarWithPump;

    [SerializeField] private List<RoadPapaPimp> _pimpAirs = new List<RoadPapaPimp>();
    [SerializeField] private Transform          _pimp;
    [SerializeField] private Animator           _papaAnimator;

    /// <summary>
    /// Local Y of the progress bar when it is off screen and when it is shown; both sequences slide
    /// between these two values.
    /// </summary>
    private float _progressBarHiddenPosY = 9f;
    private float _progressBarShowPosY   = 6.55f;

    private SerializedPrefsBool _firstPimp;

    private int  _userTaps        = 0;
    /// <summary>
    /// Taps needed per round; for example, after 2 taps the bar reads 0.4 and the counter shows 3.
    /// </summary>
    private int  _countTapsToFix = 5;
    private bool _fatherOutOfCar  = false;

    private bool _animationInProgress = false;
    private bool _anotherPimpAfterAnimation = false;
    private bool _finishAfterAnimation = false;

    private bool _finish = false;

    public event Action OnTireFix;

    bool _helpAvailable=false;
    public bool HelpAvailable { get { return _helpAvailable; } }

    public void MoveFatherOutOfCar()
    {
        Sequence t = DOTween.Sequence();
        t.Append(_papaInCar.SetAlpha(0, 0.25f));

        t.AppendCallback(() =>
        {
            // The bar is put back at the hidden Y before it is activated, so each round slides it
            // in from the same place.
            _progressBar.transform.localPosition = new Vector3(_progressBar.transform.localPosition.x, _progressBarHiddenPosY,
                _progressBar.transform.localPosition.z);
            _progressBar.gameObject.SetActive(true);
            UpdateProgressBar();
            _fatherOutOfCarWithPump.ForEach(obj => obj.SetAlpha(1f, 0.25f));
        });

        t.Append(_progressBar.transform.DOLocalMoveY(_progressBarShowPosY, 0.25f));

        t.AppendCallback(() =>
        {
            _fatherOutOfCar = true;
            // Input opens only at the end of the sequence, so no tap can register before the
            // father is out of the car.
            Collider.enabled = true;
            _helpAvailable = true;
        });

        t.Play();

        //VOICE
        _soundManager.PlayVoice(new List<string>(){"v_d_roadTireStart1","v_d_roadTireStart2"}.GetRandomItem(),string.Empty,
            delegate
            {
                // The persisted flag is true only on the first run, so the tutorial line follows
                // the start voice once and is skipped on later runs.
                if (_firstPimp.Value)
                {
                    _firstPimp.Value = false;
                    PlayTutorialSound();
                }
            });

    }

    private void MoveFatherInCar()
    {
        Sequence t = DOTween.Sequence();

        t.AppendCallback(() =>
        {
            _fatherOutOfCarWithPump.ForEach(obj => obj.SetAlpha(0f, 0.25f));
        });

        t.Append(_progressBar.transform.DOLocalMoveY(_progressBarHiddenPosY, 0.25f));
        t.Append(_papaInCar.SetAlpha(1, 0.25f));

        t.AppendCallback(() =>
        {
            // The event fires only after the in-car sprite has faded back in.
            if (OnTireFix != null)
            {
                OnTireFix();
            }

            _fatherOutOfCar = false;
            Collider.enabled = false;

            // Clearing _finish lets the next round accept taps again.
            _finish = false;
        });

        t.Play();
    }

    public void ShowHelp()
    {
        // Four yoyo loops of 0.5 s give two pulses in 2 s. The Invoke calls ShowHelp again after 4
        // s, so pulsing repeats until HideHelp cancels it.
        _pimp.DOScale(new Vector3(1,1.3f,1), 0.5f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.InOutQuad);
        Invoke("ShowHelp",4);

        // The guard stops repeated ShowHelp calls from stacking extra timers; the tutorial voice
        // first plays after 7 s and then every 10 s.
        if(!IsInvoking("PlayTutorialSound"))
            InvokeRepeating("PlayTutorialSound",7,10);
    }

    public void HideHelp()
    {
        if (DOTween.IsTweening(_pimp))
            DOTween.Kill(_pimp);
        CancelInvoke("ShowHelp");
        CancelInvoke("PlayTutorialSound");
    }

    private void PlayTutorialSound()
    {
        _soundManager.PlayVoice("v_d_tutor_roadTire_tapToStart",string.Empty);
    }

    protected override void ButtonAction()
    {
        // Taps made during an animation set one flag, so several quick taps count as a single
        // pending tap.
        if (_animationInProgress)
        {
            _anotherPimpAfterAnimation = true;
            _papaAnimator.SetFloat("Speed",2);
            return;
        }

        // Once the target is reached, taps are ignored until MoveFatherInCar clears _finish.
        if (_finish)
            return;

        _userTaps++;
        UpdateProgressBar();
        StartPimp();
        if (_userTaps >= _countTapsToFix)
        {
            _helpAvailable = false;
        }
    }

    private void EnableInputAfterAnimation()
    {
        Collider.enabled = true;
    }

    private void PimpSuccessComplete()
    {
        _userTaps = 0;
        MoveFatherInCar();
    }

    void MoveFreeAir()
    {
        _pimpAirs.FirstOrDefault(air => !air.IsMoving).Move(_userTaps < _countTapsToFix,_countTapsToFix);
    }

    /// <summary>
    /// The completion has two stages. When the count first reaches the target, it plays the happy
    /// animation and sets the flags. On the next call, _finishAfterAnimation is set, so it resets
    /// the count and moves the father back.
    /// </summary>
    void AnimationComplete()
    {
        if(!_fatherOutOfCar)
            return;

        _animationInProgress = false;
        _papaAnimator.SetFloat("Speed",1);
        
        

        if (_finishAfterAnimation)
        {
            _finishAfterAnimation = false;
            PimpSuccessComplete();
            return;
        }
        if (_userTaps >= _countTapsToFix)
        {
            StayHappy();
            // A tap held during the last pump is dropped so the count never goes past the target.
            _anotherPimpAfterAnimation = false;
            _finishAfterAnimation = true;
            _finish = true;
        }
        else if (_anotherPimpAfterAnimation)
        {
            _anotherPimpAfterAnimation = false;
            // The held tap goes through ButtonAction, so it is counted and starts the next pump
            // like a fresh tap.
            ButtonAction();
        }
    }

    public void StartPimp()
    {
        _animationInProgress = true;
        _papaAnimator.SetTrigger("doWork");
    }
    public void StayHappy()
    {
        _soundManager.PlaySfx("gameCommon_rightAction");
        _papaAnimator.SetTrigger("stayHappy");
    }

    private void UpdateProgressBar()
    {
        // The float casts prevent integer division, which would give 0 for every count below the
        // target.
        _progressBar.Value = (float) _userTaps/(float) _countTapsToFix;
        _pimpCounterVisualizer.text = (_countTapsToFix - _userTaps).ToString();
    }

    protected override void OnEnable()
    {
        SubscribeToHelpController();

        // Input stays closed until MoveFatherOutOfCar finishes; the bar and the out-of-car sprites
        // are hidden at once.
        Collider.enabled = false;
        base.OnEnable();
        _progressBar.gameObject.SetActive(false);
        _fatherOutOfCarWithPump.ForEach(obj => obj.SetAlpha(0, 0));

    }

    protected override void OnDisable()
    {
        UnsubscribeFromHelpController();

        base.OnDisable();
    }

    private void Start()
    {
        // The prefs key defaults to true, so the tutorial plays on the first round.
        _firstPimp = new SerializedPrefsBool("GameRoad.PimpMyTire", true);
    }

    public void SubscribeToHelpController()
    {
        // The entry added here is removed again in OnDisable through
        // UnsubscribeFromHelpController.
        HelpController.HelpObjects.Add(this);
    }
    public void UnsubscribeFromHelpController()
    {
        HelpController.HelpObjects.Remove(this);
    }
}
