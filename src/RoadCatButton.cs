using Games;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

/// <summary>
/// A draggable cat whose target is always the assigned car bucket.
/// </summary>
public class RoadCatButton : GameDragAndClickItem<RoadCatsId, RoadCarBucket>
{
    [Inject] private readonly IDebugService _debugService;
    
    [SerializeField] public RoadCatsId RoadCatId;
    [SerializeField] private List<tk2dSprite> _sprites;
    [SerializeField] private RoadCarBucket _car;

    public bool IsSit;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Re-read on every enable, so returning to the origin uses the current placement.
        _originPos = transform.localPosition;
    }

    /// <summary>
    /// A failed drop still seats the cat: it heads back, then RightAction moves it into the car
    /// anyway.
    /// </summary>
    protected override void OnTargetPlaceFailed()
    {
        GoToOriginPosEnd();
        RightAction(Target);
    }

    protected override RoadCarBucket Target => _car;

    protected override void RightAction(RoadCarBucket target)
    {
        transform.DOMove(target.transform.position, 0.3f);
        target.MoveCatInCar(this);
       
    }
    
    protected override void OnTargetPlace(RoadCarBucket target)
    {
        target.MoveCatInCar(this);
    }

    public void Hide(float startAlpha, float delay)
    {
        // Forces a known start alpha so the fade doesn't begin from a leftover value.
        for (int i = 0; i < _sprites.Count; i++)
        {
            _sprites[i].SetAlpha(startAlpha);
        }
        var sq = DOTween.Sequence();
        sq.AppendCallback(() => _sprites.ForEach((obj) => obj.SetAlpha(0, delay)));
        sq.Play();
    }
    public void Show()
    {
        _debugService.Log("Show"+RoadCatId);
        this.gameObject.SetActive(true);
        // Resets to transparent first, so the cat always fades in over 0.25 s, even if it was
        // already visible.
        for (int i = 0; i < _sprites.Count; i++)
        {
            _sprites[i].SetAlpha(0);
        }

        for (int i = 0; i < _sprites.Count; i++)
        {
            _sprites[i].SetAlpha(1, 0.25f);
        }
    }

    protected override void WrongAction()
    {
        _debugService.Log("Wrong");
        base.WrongAction();
    }
}
