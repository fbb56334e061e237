/*
 * Animates a character's face, hands and tail with DOTween. An idle loop blinks at random
 * intervals. A happy state raises the hands, swaps the mouth and eye sprites and wags the tail for
 * HappyAnimDuration seconds, then returns to idle. Both states share the one AnimationsSeq field,
 * so each start replaces the previous sequence, and the Happy flag stops the happy state from
 * being entered twice.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BatterflyChar : MonoBehaviour
{
    [SerializeField] List<tk2dSprite> Pupils = new List<tk2dSprite>();

    [SerializeField] float TailRotIdle = 25f;
    [SerializeField] float TailRotHappy = 40;
    [SerializeField] Transform Lhand;
    [SerializeField] Transform Rhand;
    [SerializeField] Transform Tail;
    [SerializeField] float HandUpRot = 100;
    [SerializeField] tk2dSprite OpenEye;
    [SerializeField] tk2dSprite ClosedEye;
    [SerializeField] tk2dSprite HappyOpenEye;
    [SerializeField] tk2dSprite HappyClosedEye;
    [SerializeField] tk2dSprite SmileMounth;
    [SerializeField] tk2dSprite HappyMounth;
    [SerializeField] float HappyAnimDuration = 3f;

    Sequence AnimationsSeq;

    bool Happy = false;

    void Start()
    {
        StartIdleAnimation();
    }

    /// <summary>
    /// Each cycle waits 2.5 to 4 seconds, shows the closed eye for 0.1 seconds, then calls itself
    /// from OnComplete, so blinking repeats until the sequence is killed. When arriving from the
    /// happy state it first clears Happy and settles the tail.
    /// </summary>
    void StartIdleAnimation()
    {
        if (Happy)
        {
            AnimationsSeq.Kill();
            Happy = false;
            TailAnimIdle();
        }

        AnimationsSeq = DOTween.Sequence();

        AnimationsSeq.AppendInterval(Random.Range(2.5f, 4f)).AppendCallback(() =>
        {
            OpenEye.SetAlpha(0f);
            Pupils.ForEach((pupil) => pupil.SetAlpha(0f));
            ClosedEye.SetAlpha(1);
        }).AppendInterval(0.1f).AppendCallback(() =>
        {
            OpenEye.SetAlpha(1);
            Pupils.ForEach((pupil) => pupil.SetAlpha(1));
            ClosedEye.SetAlpha(0f);
        }).OnComplete(() => StartIdleAnimation());

    }

    /// <summary>
    /// Leaves the eyes open, so the happy sprites can be shown over a neutral face.
    /// </summary>
    void StopIdleAnimations()
    {
        AnimationsSeq.Kill();
        ClosedEye.SetAlpha(0f);
        OpenEye.SetAlpha(1);
        Pupils.ForEach((pupil) => pupil.SetAlpha(1));
    }

    public void TailAnimIdle()
    {
        Tail.DOKill();
        Tail.DOLocalRotate(Vector3.zero, 0.1f);
    }

    public void TailAnimHappy()
    {
        Tail.DOKill();
        // The tail is reset to zero first, so the loop always swings between 0 and TailRotHappy
        // degrees about z. LocalAxisAdd makes each leg relative, and -1 loops keep it going until
        // the next DOKill on the tail.
        Tail.DOLocalRotate(Vector3.zero, 0.1f).OnComplete(() => Tail.DOLocalRotate(Vector3.forward * TailRotHappy, Random.Range(0.5f, 0.8f), RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutCubic));
    }

    public void StartHappyAnimation()
    {
        // Happy stays true through StopHappyAnimation's 0.1 second restore until
        // StartIdleAnimation clears it, so calls in that window are ignored.
        if (!Happy)
        {
            StopIdleAnimations();

            Happy = true;

            TailAnimHappy();

            Lhand.DOLocalRotate(new Vector3(0, 0, -HandUpRot), 0.1f);
            Rhand.DOLocalRotate(new Vector3(0, 0, HandUpRot), 0.1f);

            SmileMounth.SetAlpha(0);
            HappyMounth.SetAlpha(1);

            AnimationsSeq = DOTween.Sequence();

            AnimationsSeq.AppendCallback(() =>
            {
                OpenEye.SetAlpha(0f);
                Pupils.ForEach((pupil) => pupil.SetAlpha(0f));
                HappyClosedEye.SetAlpha(1);
            }).AppendInterval(HappyAnimDuration).OnComplete(() => StopHappyAnimation());
        }
    }

    /// <summary>
    /// Hands return to ±30 degrees rather than zero, and every sprite and pose is restored in one
    /// callback before control goes back to the idle loop after 0.1 seconds.
    /// </summary>
    private void StopHappyAnimation()
    {
        AnimationsSeq.Kill();
        AnimationsSeq = DOTween.Sequence();
        AnimationsSeq.AppendCallback(() =>
        {
            TailAnimIdle();

            Lhand.DOLocalRotate(new Vector3(0, 0, -30), 0.1f);
            Rhand.DOLocalRotate(new Vector3(0, 0, 30), 0.1f);

            SmileMounth.SetAlpha(1);
            HappyMounth.SetAlpha(0);
            HappyClosedEye.SetAlpha(0f);
            OpenEye.SetAlpha(1);
            Pupils.ForEach((pupil) => pupil.SetAlpha(1));
        }).AppendInterval(0.1f).OnComplete(() => StartIdleAnimation());

    }
}
