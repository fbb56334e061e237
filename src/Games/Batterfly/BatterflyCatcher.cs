/*
 * Runs the catch of one tapped butterfly as a coroutine. The catcher swings onto it and the
 * butterfly is hidden. The bank is shown, a copy of the butterfly is placed under batterflyParent
 * and passed to the bank, and then the bank is hidden and the original goes back to its parent.
 * Every step waits on timed delays or on the bank's own coroutines, so a caller can yield on this
 * method to learn when the catch is over.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Games.Batterfly
{
    public class BatterflyCatcher : MonoBehaviour
    {
        private const float MovementTime = 0.6f;

        [Inject] private readonly SoundManager _soundManager;
        
        [SerializeField] private BatterflyBank bank;
        [SerializeField] private Transform batterflyParent;
        
        private readonly Vector3 batterflyOffset = new Vector3(-2.2f, 20.5f, 0.5f);
        
        private readonly List<string> _rightActionVoice = new List<string>()
        {
            "v_d_batterflies_rightTap1",
            "v_d_batterflies_rightTap2",
        };

        public IEnumerator CatcherCoroutine(BatterflyBatterfly batterfly)
        {
            gameObject.SetActive(true);
            transform.localScale = Vector3.one;
            transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 120f));
            // The catcher is placed at a fixed offset from the butterfly, then turned from 120 to
            // 0 degrees over 0.6 seconds. The two 0.3 second waits play the net sound halfway
            // through the turn and the catch at its end.
            transform.position = batterfly.transform.position - batterflyOffset;
            transform.DORotate(new Vector3(0f, 0f, 0f), MovementTime).SetEase(Ease.Linear);
            
            yield return new WaitForSeconds(0.3f);
            _soundManager.PlaySfx("gameBatterfly_net");
            yield return new WaitForSeconds(0.3f);
            
            batterfly.SetCatched();
            _soundManager.PlaySfx("gameCommon_rightAction");
            _soundManager.PlayVoice(_rightActionVoice.GetRandomItem());
            BaseGameController<BatterflyGameController>.Instance.ShowParticles(batterfly.transform.position);
            // The butterfly is reparented before the swing to -120 degrees and deactivated once
            // that swing ends.
            batterfly.transform.SetParent(batterflyParent);
            transform.DORotate(new Vector3(0f, 0f, -120f), MovementTime).SetEase(Ease.Linear);
            
            yield return new WaitForSeconds(MovementTime);
            
            batterfly.gameObject.SetActive(false);
            
            yield return StartCoroutine(bank.ShowCoroutine());

            _soundManager.PlaySfx("gameBatterfly_inJar");
            
            // A clone of the now hidden butterfly is created under batterflyParent at its position
            // and activated. The catcher is then flipped, repositioned and moved to local y 2 over
            // 1 second.
            var newBatterflyGo = Instantiate(batterfly.gameObject);
            newBatterflyGo.transform.SetParent(batterflyParent);
            newBatterflyGo.transform.position = batterfly.transform.position;
            newBatterflyGo.SetActive(true);
            var newBatterfly = newBatterflyGo.GetComponent<BatterflyBatterfly> ();
            
            transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
            transform.localScale = new Vector3(-1f, 1f, 1f);
            transform.localPosition = new Vector3(14f, 10f, transform.localPosition.z);
            transform.DOLocalMoveY(2f, 1f);
            
            yield return new WaitForSeconds(1f);
            
            _soundManager.PlaySfx("gameCommon_rightAction");
            BaseGameController<BatterflyGameController>.Instance.ShowParticles(newBatterflyGo.transform.position);
            
            // The bank receives the clone plus a second, separate instance of the original. The
            // original is only reparented after the bank hides.
            yield return StartCoroutine(bank.GetBatterfly(newBatterfly.transform, Instantiate(batterfly.gameObject).transform));
            
            transform.DOLocalMoveY(10f, 1f);
            
            yield return StartCoroutine(bank.HideCoroutine());
            
            batterfly.ResetParent();
            
            yield return new WaitForSeconds(0.5f);
        }
    }
}
