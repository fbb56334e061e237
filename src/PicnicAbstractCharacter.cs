/*
 * Makes a picnic character a drag-and-drop target that accepts only the product it currently
 * wishes for, shown in a bubble that pops in and out. Its face is a stack of sprites switched by
 * fading their alphas. StandIdle, StandHappy and StandEat move it between states, and eating runs
 * as a coroutine that ends in happy and then idle. Subclasses supply the arm poses and may add
 * tail motion and a looping idle animation, which the base stops before the happy and eat poses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Games.Picnic;
using UnityEngine;

public abstract class PicnicAbstractCharacter : AbstractDragAndDropTarget<ProductId>
{
    [SerializeField]
    private CharacterID character;

    [SerializeField]
    private BoxCollider boxCollider;

    [SerializeField]
    private ParticleSystem _particles;

    [SerializeField]
    protected tk2dSprite _faceBase;

    [SerializeField]
    protected tk2dSprite _faceClosedEyes;

    [SerializeField]
    protected tk2dSprite _faceHappy;

    [SerializeField]
    protected tk2dSprite _faceEat;

    [SerializeField]
    protected tk2dSprite _faceMouthEat;

    [SerializeField]
    private List<Transform> _mouthPath = new List<Transform>();
    [SerializeField]
    private float _mouthEatDuraton = 2f;
    private Vector3[] _mouthPathAr;

    [SerializeField]
    protected List<PicnicCharacterPupil> _pupils = new List<PicnicCharacterPupil>();

    [SerializeField]
    private Transform _foodBubble;
    [SerializeField]
    private Transform _foodWP;
    private ProductId _productWish;

    public CharacterID Character => character;
    public BoxCollider BoxCollider => boxCollider;
    public ProductId ProductWish => _productWish;

    [SerializeField]
    private Transform _takeWp;
    public Transform TakeWP => _takeWp;

    /// <summary>
    /// Records the wish and parks the product inside the bubble at half scale; its collider is
    /// turned off, so the displayed product no longer takes collider hits.
    /// </summary>
    public void SetWishFood(PicnicProduct product)
    {
        _productWish = product.ProductID;
        product.Collider.enabled = false;
        var productTr = product.transform;
        productTr.SetParent(_foodWP);
        productTr.localPosition = Vector3.zero;
        productTr.localScale = new Vector3(0.5f, 0.5f, 0.5f);
    }

    public void ShowFoodBubble()
    {
        // Eat turns this collider off, so a character that has eaten shows no new bubble.
        if (!boxCollider.enabled)
            return;
        _bubbleShowTweener = _foodBubble.DOScale(Vector3.one, 0.5f).SetDelay(UnityEngine.Random.Range(0f, 0.5f)).SetEase(Ease.OutCubic);
    }

    public void HideFoodBubble()
    {
        // The show tween may still be waiting out its random delay; killing it stops it from
        // reopening the bubble after this hide.
        if (_bubbleShowTweener != null)
        {
            _bubbleShowTweener.Kill();
            _bubbleShowTweener = null;
        }
        _foodBubble.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutCubic);
    }

    private void Start()
    {
        // Cached once so MouthEat can replay the path from local positions.
        _mouthPathAr = _mouthPath.Select(point => point.localPosition).ToArray();
        // Hidden until ShowFoodBubble scales it up.
        if (_foodBubble != null)
            _foodBubble.localScale = Vector3.zero;
    }

    public override bool Compare(ProductId id)
    {
        // Before SetWishFood runs, this compares against the default ProductId value.
        return id == _productWish;
    }

    public void ActivatePicnicProductInHands(List<LevelId> passedLevels)
    {
        // Only products whose level has been passed qualify, and one of them is picked at random;
        // nothing is shown when no level matches.
        var products = this.products.FindAll(product => passedLevels.Contains(product.LevelID));
        if (!products.IsNullOrEmpty())
            products.GetRandomItem().ActivateInHands();
    }

    public void DeactivatePicnicProductInHands()
    {
        products.ForEach(product => product.Deactivate());
    }

    [SerializeField]
    private List<PicnicProductFriedOnPlaid> products;

    public virtual void StandIdle()
    {
        StandIdleFace();
        ArmsBase();
        TailBase();
        IdleAnimationStart();
    }

    public virtual void StandIdleFace()
    {
        _faceHappy.SetAlpha(0, 0.1f);
        _faceBase.SetAlpha(1, 0.1f);
        _pupils.ForEach(pupil => pupil.LookBase());
    }

    public virtual void StandHappy()
    {
        IdleAnimationStop();
        // Stops the chewing loop if happy is reached before its five loops end.
        if (_faceMouthEat.transform.DOIsTweening())
            _faceMouthEat.transform.DOKill();
        _faceEat.SetAlpha(0, 0.1f);
        _faceMouthEat.SetAlpha(0, 0.1f);
        StandHappyFace();
        ArmsHappy();
        TailHappy();
    }

    public virtual void StandHappyFace()
    {
        _faceBase.SetAlpha(0, 0.1f);
        _faceHappy.SetAlpha(1, 0.1f);
        _pupils.ForEach(pupil => pupil.LookHappy());
    }

    private Tweener _bubbleShowTweener;

    public void LauchRightParticles()
    {
        if (_particles != null)
            _particles.Play();
    }

    public virtual void StandEat()
    {
        StartCoroutine(Eat());
    }

    public virtual void StandTakeEat()
    {
        ArmsTake();
    }

    protected virtual void MouthEat()
    {
        // Runs five loops of _mouthEatDuraton each, and Eat waits exactly that long: 5 × 2 s = 10
        // s with the default.
        _faceMouthEat.transform.DOLocalPath(_mouthPathAr, _mouthEatDuraton, PathType.CatmullRom).SetLoops(5);
    }

    protected virtual IEnumerator Eat()
    {
        IdleAnimationStop();
        // Turned off for the meal and after it; nothing in this class turns it back on.
        boxCollider.enabled = false;
        _faceBase.SetAlpha(0, 0.1f);
        _faceHappy.SetAlpha(0, 0.1f);
        _faceEat.SetAlpha(1, 0.1f);
        _faceMouthEat.SetAlpha(1, 0.1f);
        MouthEat();
        _pupils.ForEach(pupil => pupil.LookEat());
        ArmsEat();

        yield return new WaitForSeconds(5f * _mouthEatDuraton);

        // StandHappy clears the eating faces, and one second later StandIdle restarts the idle
        // animation.
        StandHappy();

        yield return new WaitForSeconds(1f);
        StandIdle();
    }

    protected abstract void ArmsHappy();
    protected abstract void ArmsBase();
    protected abstract void ArmsEat();
    protected abstract void ArmsTake();

    protected virtual void TailBase()
    {
    }
    protected virtual void TailHappy()
    {
    }

    /// <summary>
    /// Left null by the base IdleAnimationStart; subclasses assign a new sequence on each start.
    /// </summary>
    protected Sequence IdleAnimationSequence;

    protected virtual void IdleAnimationStart()
    {
    }

    protected virtual void IdleAnimationStop()
    {
        // Rewound before the kill: the idle tweens start from the current pose, so one stopped
        // midway must not leave its offset for the next start.
        IdleAnimationSequence.Rewind();
        IdleAnimationSequence.Kill();
    }

    /// <summary>
    /// Stops the looping idle sequence so its restart callback does not keep running while the
    /// object is disabled.
    /// </summary>
    private void OnDisable()
    {
        if (IdleAnimationSequence != null && IdleAnimationSequence.IsPlaying())
            IdleAnimationSequence.Kill();
    }
}
