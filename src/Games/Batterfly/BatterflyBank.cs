/*
 * Plays the butterfly bank sequence. ShowCoroutine swaps the small bank for a large one that rises
 * into view. Each GetBatterfly call flies a butterfly to a random waypoint inside the large bank
 * and places a small copy at a random small-bank waypoint. HideCoroutine lowers the large bank and
 * then shows the small one again. Each catch takes one waypoint from each list through
 * RemoveRandomItem, so the number of catches is limited by the list sizes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Games.Batterfly
{
    public class BatterflyBank : MonoBehaviour
    {
        [SerializeField]
        GameObject smallBank;

        [SerializeField]
        Transform largeBank;

        [SerializeField]
        Transform batterflyWp;

        [SerializeField]
        List<Transform> batterflyWps = new List<Transform>();

        [SerializeField]
        List<Transform> smallBankWps = new List<Transform>();

        public IEnumerator ShowCoroutine()
        {
            smallBank.SetActive(false);
            yield return new WaitForSeconds(0.3f);
            largeBank.DOLocalMoveY(0.38f, 0.5f).SetEase(Ease.OutBack);
        }

        public IEnumerator GetBatterfly(Transform batterfly, Transform smallBatterfly)
        {
            batterfly.SetParent(transform);
            // The butterfly is reparented first so the local path runs in the bank's space. The
            // closePath argument is false, so the path does not loop back to its start.
            batterfly.DOLocalPath(GetPath(), 1f, PathType.CatmullRom).SetEase(Ease.Linear).SetOptions(false, AxisConstraint.None, AxisConstraint.None);

            smallBatterfly.SetParent(smallBankWps.RemoveRandomItem());
            smallBatterfly.localScale = Vector3.one;
            smallBatterfly.localPosition = Vector3.zero;
            smallBatterfly.gameObject.SetActive(true);
            // The 1 second wait matches the duration of the flight tween.
            yield return new WaitForSeconds(1f);
        }

        Vector3[] GetPath()
        {
            // The path always begins at batterflyWp and ends at the waypoint taken from
            // batterflyWps.
            return new[] { batterflyWp.localPosition, batterflyWps.RemoveRandomItem().localPosition };
        }

        public IEnumerator HideCoroutine()
        {
            largeBank.DOLocalMoveY(-10, 0.5f).SetEase(Ease.InBack);
            // The wait of 0.7 seconds is longer than the 0.5 second drop, so the small bank
            // appears only after the large one has left the view.
            yield return new WaitForSeconds(0.7f);
            smallBank.SetActive(true);
        }
    }
}
