/*
 * Runs the pile-driving stage. Init makes both cats walk to their combat spots, and each strike
 * call then plays a hammer hit, sinks that cat's pile and updates the tent progress. A cat's
 * combat-position object is hidden while its strike plays and shown again afterwards, until that
 * cat's counter reaches 4. When both cats are complete, it makes the cats dance and then ends the
 * tent game through TentGameController.
 */
using DG.Tweening;
using Games.Picnic;
using UnityEngine;
using Zenject;


public class DrivePilesController : MonoBehaviour
{
    [Inject] private readonly IDebugService _debugService;
    [Inject] private readonly SoundManager _soundManager;
    
    [SerializeField] private Animator _kompot;
    [SerializeField] private Transform _kompotModel;
    [SerializeField] private Transform _kompotCombatPosition;
    [SerializeField] private tk2dSprite _kompotPile;
    [SerializeField] private bool _kompotIsComplete;
    
    [SerializeField] private Animator _korj;
    [SerializeField] private Transform _korjModel;
    [SerializeField] private Transform _korjCombatPosition;
    [SerializeField] private tk2dSprite _korjPile;
    [SerializeField] private bool _korjIsComplete;
    
    [SerializeField] private GameObject _maskCrouch;
    [SerializeField] private TentGameController _tentGame;
    /// <summary>
    /// Counters start at 1, so the number of strikes done is counter - 1. The total done across
    /// both cats is kompot + korj - 2, out of MaxStrikes.
    /// </summary>
    [SerializeField] private int _kompotStrikeNumber = 1;
    [SerializeField] private int _korjStrikeNumber = 1;

    private const string WalkAnim = "walk";
    /// <summary>
    /// Three strikes per cat, three plus three. A counter of 4 marks that cat as complete.
    /// </summary>
    private const int MaxStrikes = 6;
    
    private void Start()
    {
        _kompotCombatPosition.gameObject.SetActive(false);
        _korjCombatPosition.gameObject.SetActive(false);
        _maskCrouch.SetActive(false);
    }

    public void Init()
    {
        _kompot.SetBool(WalkAnim, true);
        _korj.SetBool(WalkAnim, true);
        // The move starts a quarter second after the walk animations are switched on.
        Invoke(nameof(CatsMoveToPosition), .25f);
    }

    private void CatsMoveToPosition()
    {
        // Kompot walks for 3 s and Korj for 2 s. Korj therefore arrives first and schedules the
        // hammer idle for both cats, while the crouch mask appears only when Kompot arrives.
        _kompotModel.DOMove(_kompotCombatPosition.transform.position, 3f)
            .OnComplete(() =>
            {
                _kompot.SetBool(WalkAnim, false);
                _maskCrouch.SetActive(true);
                _kompotCombatPosition.gameObject.SetActive(true);
                _kompotPile.SetAlpha();
            });

        _korjModel.DOMove(_korjCombatPosition.transform.position, 2f)
            .OnComplete(() =>
            {
                _korj.SetBool(WalkAnim, false);
                _korjCombatPosition.gameObject.SetActive(true);
                Invoke(nameof(CatsCombat), .1f);
                _korjPile.SetAlpha();
                // With both counters at their default of 1, the bar is at 0 and the text shows 6 -
                // 0 = 6.
                _tentGame.SetProgress(0, MaxStrikes - (_korjStrikeNumber + _kompotStrikeNumber - 2));
            });
    }

    private void CatsCombat()
    {
        _korj.SetBool("idleHammer", true);
        _kompot.SetBool("idleHammer", true);
    }
    
    /// Utils:
    
    public void KompotStrike()
    {
        _kompotCombatPosition.gameObject.SetActive(false);
        // The animator receives the number before it is incremented, so the hits are sent as 1, 2
        // and 3. KompotPileMove resets it to 0.
        _kompot.SetInteger("hammerHit", _kompotStrikeNumber);
        _kompotStrikeNumber++;
        // The pile sinks at 0.7 s and the combat position returns at 1.5 s.
        Invoke(nameof(KompotPileMove), .7f);
        Invoke(nameof(KompotUnlockHammer), 1.5f);
    }

    private void KompotPileMove()
    {
        // Counters are already incremented here. After Kompot's first strike with Korj still at 1,
        // the bar is at (1 + 2 - 2) / 6 ≈ 0.17 and the text shows 5.
        _tentGame.SetProgress((_korjStrikeNumber + _kompotStrikeNumber - 2) / (float)MaxStrikes, MaxStrikes - (_korjStrikeNumber + _kompotStrikeNumber - 2));
        _soundManager.PlaySfx("gameRoad_carTireBang");
        _kompot.SetInteger("hammerHit", 0);
        // Each hit lowers the pile 0.3 units over 0.2 s, so three hits lower it 0.9.
        _kompotPile.transform.DOMoveY(_kompotPile.transform.position.y - .3f, .2f);
    }

    private void KompotUnlockHammer()
    {
        // After the third strike the counter is 4, so the combat position stays hidden and the cat
        // is marked complete.
        if (_kompotStrikeNumber != 4)
        {
            _kompotCombatPosition.gameObject.SetActive(true);
        }
        else
        {
            _kompotIsComplete = true;
        }
        CheckComplete();
    }
    
    /// <summary>
    /// Same sequence as KompotStrike, but for Korj's animator, pile and counter.
    /// </summary>
    public void KorjStirke()
    {
        _korjCombatPosition.gameObject.SetActive(false);
        _korj.SetInteger("hammerHit", _korjStrikeNumber);
        _korjStrikeNumber++;
        Invoke(nameof(KorjPileMove), .7f);
        Invoke(nameof(KorjUnlockHammer), 1.5f);
    }
    
    private void KorjPileMove()
    {
        _tentGame.SetProgress((_korjStrikeNumber + _kompotStrikeNumber - 2) / (float)MaxStrikes, MaxStrikes - (_korjStrikeNumber + _kompotStrikeNumber - 2));
        _soundManager.PlaySfx("gameRoad_carTireBang");
        _korj.SetInteger("hammerHit", 0);
        _korjPile.transform.DOMoveY(_korjPile.transform.position.y - .3f, .2f);
    }
    
    private void KorjUnlockHammer()
    {
        if (_korjStrikeNumber != 4)
        {
            _korjCombatPosition.gameObject.SetActive(true);
        }
        else
        {
            _korjIsComplete = true;
        }
        CheckComplete();
    }

    private void CheckComplete()
    {
        // This runs after every unlock, so the win sequence starts from whichever cat finishes
        // last.
        if (_kompotIsComplete && _korjIsComplete)
        {
            _debugService.Log("WIN", Color.green);
            // The cats dance 0.6 s after the win, and the game ends 1 s after that.
            Invoke(nameof(CatsDanceYield), .6f);
        }
    }

    private void CatsDanceYield()
    {
        _tentGame.CatsDance();
        Invoke(nameof(ShowPopupYield), 1f);
    }

    private void ShowPopupYield()
    {
        _tentGame.EndGameTent();
    }


    public string GetStrikersTutorialSound()
    {
        // Once Kompot is done, the tutorial voice names the other cat; until then it names Kompot.
        return _kompotIsComplete ? 
            "v_d_tutor_tent_poleKorzik" : 
            "v_d_tutor_tent_poleKompot";
    }
}
