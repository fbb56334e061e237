/*
 * Runs a tap-to-push minigame in which the father pushes the car out of dirt. MoveFatherOutOfCar
 * slows the car animation. A second later it resets the round through Init, swaps to the
 * out-of-car sprites, slides in the progress bar and opens input after a short delay. Each
 * accepted tap starts a push that pans the camera and runs the car animation for ActionTime. After
 * that, AnimationComplete either reopens input or, at the target count, runs MoveFatherInCar.
 * MoveFatherInCar pans on, flips the cats back, hides the paws and raises OnPapaTakeCarOutOfDirt.
 * ShowHelp and HideHelp do nothing, and the tutorial voice loops on its own timer.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Zenject;
using UnityEngine;

public class RoadPapaDirtAnimatorController : AbstractButton, IHelpObject
{
    [Inject]        private readonly SoundManager _soundManager;
    [Inject]        private readonly IDebugService _debugService;
    [SerializeField] private tk2dUIProgressBar _progressBar;
    [SerializeField] private TMPro.TextMeshPro _pimpCounterVisualizer;
    [SerializeField] private Animator _papaAnimator;

    [SerializeField] private tk2dSprite _papaInCar;
    [SerializeField] private List<tk2dSprite> _fatherOutOfCar;

    [SerializeField] private List<Transform> _3Cats = new List<Transform>();
    [SerializeField] private Camera _camera;
    [SerializeField] private Animator _carAnimator;
    [SerializeField] private GameObject _catsPaws;

    private SerializedPrefsBool _firstDirt;
    
    private int _userTaps = 0;
    private int _countTapsToFix = 5;
    private bool _fatherBackInCar = false;
    private const float ActionTime = 2.0f;
    private float _progressBarHiddenPosY = 9f;
    private float _progressBarShowPosY = 6.55f;

    bool _helpAvailable = false;
    public bool HelpAvailable { get { return _helpAvailable; } }

    private bool _animationInProgress = false;
    private bool _anotherPimpAfterAnimation = false;
    private bool _finishAfterAnimation = false;

    public event Action OnPapaTakeCarOutOfDirt;

    public void ShowHelp()
    {
        
    }

    public void Init()
    {
        // The car is detached while the camera pans 3 units left over 1 s and is reparented when
        // the pan ends, so it stays put during the pan and then follows the camera.
        _carAnimator.transform.SetParent(null);
        _camera.transform.DOMoveX(_camera.transform.position.x - 3, 1).OnComplete(()=>_carAnimator.transform.SetParent(_camera.transform));

        _debugService.Log("Init",Color.blue);
        Collider.enabled = false;
        _countTapsToFix = 5;
        _userTaps = 0;

        _animationInProgress = false;

        // A zero-duration DOScaleX sets the X scale to -1 at once, mirroring each cat;
        // MoveFatherInCar sets it back to 1.
        _3Cats.ForEach(cat=>cat.DOScaleX(-1,0));
        _catsPaws.SetActive(true);
    }

    public void HideHelp()
    {
    }

    public void MoveFatherOutOfCar()
    {
        // The car animation runs at half speed for the one second before MoveFatherOutCarYield
        // stops it.
        _carAnimator.SetFloat("Multiplier", 0.5f);
        Invoke("MoveFatherOutCarYield",1);
    }

    void MoveFatherOutCarYield()
    {
        Init();
        // Multiplier 0 freezes the car animation while the father is outside; each push sets it to
        // 1 for ActionTime.
        _carAnimator.SetFloat("Multiplier", 0f);
        Sequence t = DOTween.Sequence();
        t.Append(_papaInCar.SetAlpha(0, 0.25f));

        t.AppendCallback(() =>
        {
            _progressBar.transform.localPosition = new Vector3(_progressBar.transform.localPosition.x, _progressBarHiddenPosY,
                _progressBar.transform.localPosition.z);
            _progressBar.gameObject.SetActive(true);
            UpdateProgressBar();
            _fatherOutOfCar.ForEach(obj => obj.SetAlpha(1f, 0.25f));
        });

        t.Append(_progressBar.transform.DOLocalMoveY(_progressBarShowPosY, 0.25f));

        t.AppendCallback(() =>
        {
            // Input opens 0.5 s after the bar has finished sliding in.
            Invoke("EnableColliderYield",0.5f);
            _helpAvailable = true;
        });

        t.Play();
        
        //VOICE
        _soundManager.PlayVoice(new List<string>(){"v_d_roadDirt1","v_d_roadDirt2"}.GetRandomItem(),string.Empty,
            delegate
            {
                // On the first run the tutorial plays right after the start voice; otherwise it
                // waits 5 s. Either way PlayTutorialSound then schedules its own repeats.
                if (_firstDirt.Value)
                {
                    _firstDirt.Value = false;
                    PlayTutorialSound();
                }
                else
                {
                    Invoke("PlayTutorialSound",5f);
                }
            });
        _debugService.Log("Invoke(PlayTutorialSound,5)",Color.green);

    }

    void EnableColliderYield()
    {
        Collider.enabled = true;
    }

    protected override void ButtonAction()
    {
        _debugService.Log("PRESSED",Color.magenta);
        // Taps made during a push are dropped, not queued, because nothing else tracks them.
        if (_animationInProgress)
        {
            _debugService.Log("Return",Color.yellow);

            return;
        }
        _userTaps++;
        UpdateProgressBar();
        StartDaddyPushCar();
    }

    /// <summary>
    /// Each push moves the camera 2 units right over 2 s. Pushes cannot overlap, so five pushes add
    /// 10 units to the 3-unit pan left from Init and the 3-unit pan right at the end.
    /// </summary>
    public void StartDaddyPushCar()
    {
        _animationInProgress = true;
        
        _papaAnimator.SetBool("carPush",true);
        // Both timers use ActionTime, so the car animation stops at the same moment the push is
        // resolved.
        Invoke("AnimationComplete", ActionTime);
        _camera.transform.DOMoveX(_camera.transform.position.x+ 2, ActionTime);
        _carAnimator.SetFloat("Multiplier", 1f);
        Invoke("StopAnimCar", ActionTime);
    }

    private void StopAnimCar()
    {
        _carAnimator.SetFloat("Multiplier", 0);
    }

    void AnimationComplete()
    {
        // The fifth tap's push ends the round; earlier pushes release the carPush flag and reopen
        // input.
        if (_userTaps >= _countTapsToFix)
        {
            MoveFatherInCar();
        }
        else
        {
            
            _papaAnimator.SetBool("carPush",false);
            _animationInProgress = false;
            Collider.enabled = true;
        }
    }

    private void MoveFatherInCar()
    {
        _carAnimator.transform.SetParent(null);
        _camera.transform.DOMoveX(_camera.transform.position.x+ 3, 1).OnComplete(()=>_carAnimator.transform.SetParent(_camera.transform));
        _3Cats.ForEach(cat=>cat.DOScaleX(1,0));
        _catsPaws.SetActive(false);

        // Setting this flag stops the PlayTutorialSound loop at its next check.
        _fatherBackInCar = true;
        
        GetComponent<BoxCollider>().enabled = false;
        _papaAnimator.SetBool("carPush", false);
        Sequence t = DOTween.Sequence();
        t.AppendCallback(() => { _fatherOutOfCar.ForEach(obj => obj.SetAlpha(0f, 0.25f)); });

        t.Append(_progressBar.transform.DOLocalMoveY(_progressBarHiddenPosY, 0.25f));
        t.Append(_papaInCar.SetAlpha(1, 0.25f));

        t.AppendCallback(() =>
        {
            if (OnPapaTakeCarOutOfDirt != null)
            {
                OnPapaTakeCarOutOfDirt();
            }

            Collider.enabled = false;
        });

        t.Play();
    }

    private void UpdateProgressBar()
    {
        // For example, 3 taps out of 5 give a bar value of 0.6 and a counter of 2; the casts
        // prevent integer division.
        _progressBar.Value = (float) _userTaps/(float) _countTapsToFix;
        _pimpCounterVisualizer.text = (_countTapsToFix - _userTaps).ToString();
    }

    private void Start()
    {
        GetComponent<BoxCollider>().enabled = false;
        // The prefs key defaults to true, so the immediate tutorial line plays only on the first
        // run.
        _firstDirt = new SerializedPrefsBool("GameRoad.TakeOutOfDirt", true);
    }

    /// <summary>
    /// Repeats every 10 s until the car is out. Nothing here clears _fatherBackInCar, so it stays stopped
    /// after that.
    /// </summary>
    private void PlayTutorialSound()
    {
        if (!_fatherBackInCar)
        {
            _soundManager.PlayVoice("v_d_tutor_roadDirt",string.Empty);  
            Invoke("PlayTutorialSound",10);
        }
    }

    protected override void OnEnable()
    {
        SubscribeToHelpController();
        Collider.enabled = false;
        // The out-of-car sprites become transparent at once, so only the in-car sprite shows until
        // the father gets out.
        _fatherOutOfCar.ForEach(obj => obj.SetAlpha(0, 0));
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        UnsubscribeFromHelpController();
        base.OnDisable();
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
