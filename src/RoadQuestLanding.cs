/*
 * Drives the road landing scene. Until the basement game is complete, the cat buttons are disabled
 * and a basement start voice plays. It plays at once if no popup is open, or otherwise from
 * OnPopupClose when a matching popup closes. After completion, the scene plays the
 * choose-character voice. It then keeps sending a faded copy of a random remaining cat to the car
 * position, one every 6.5 s. DropCat takes a cat out of that pool, and CompleteQuest passes
 * control to the road game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Games.Road;
using DG.Tweening;
using Feedback;
using PushNotifications;
using UnityEngine;
using Zenject;

public class RoadQuestLanding : MonoBehaviour
{
    [Inject]        private readonly IPushRequestChecker _pushRequestChecker;
    [Inject]        private readonly IFeedbackRequestChecker _feedbackRequestChecker;
    [Inject]        private readonly PopupManager    _popupManager;
    [Inject]        private readonly SoundManager    _soundManager;
    [SerializeField] private GameObject _catsInStreet;
    [SerializeField] private GameObject _bubbleBasement;
    
    [SerializeField] public List<RoadCatButton> _catsInStreetStack;
    [SerializeField] private Transform            _carPosition;
    [SerializeField] private RoadGameController _roadGame;
    private List<String> _startBasementVoice = new List<string>{"v_d_mainmenu_start1","v_d_mainmenu_start2"};
    private List<String> _startLanidngVoice = new List<string>{"v_d_tutor_chooseCharacter"};
    bool _startVoicePlayed;

    public void DropCat(RoadCatsId catId)
    {
        // A cat with a matching id loses its collider and leaves the stack, so later spirit runs
        // no longer pick it.
        for (var i = 0; i < _catsInStreetStack.Count; i++)
        {
            if (_catsInStreetStack[i].RoadCatId == catId)
            {
                _catsInStreetStack[i].Collider.enabled = false;
                _catsInStreetStack.RemoveAt(i);
            }
        }
    }

    private void Start()
    {
        if (!GameController.BasementGameComplete)
        {
            for (int i = 0; i < _catsInStreetStack.Count; i++)
            {
                _catsInStreetStack[i].GetComponent<BoxCollider>().enabled = false;
            }
        }

        if (!_popupManager.IsAnyPopupsOpened && !GameController.BasementGameComplete)
        {
            // Setting the flag here stops OnPopupClose from playing a second start voice.
            _startVoicePlayed = true;
            _soundManager.PlayVoice(_startBasementVoice.GetRandomItem());
        }
        if (GameController.BasementGameComplete )
        {
            _startVoicePlayed = true;
            _soundManager.PlayVoice(_startLanidngVoice.GetRandomItem());

            StartCoroutine(MoveRandomSpirit());
        }
    }

    IEnumerator MoveRandomSpirit()
    {
        // Each pass waits 6.5 s. The next pass starts only inside the check, so the loop ends once
        // the stack is empty.
        yield return new WaitForSeconds(6.5f);
        if (_catsInStreetStack.Count != 0)
        {
            var randomCat = _catsInStreetStack.GetRandomItem();
            var spirit = Instantiate(randomCat);
            spirit.Hide(0, 0);
            // The copy's collider is turned off so the spirit cannot be tapped like the real cat.
            spirit.Collider.enabled = false;
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            spirit.Hide(0.4f, 2);
            // The zero-duration move snaps the copy onto the source cat; the copy then flies to
            // the car over 3 s and is destroyed on arrival.
            spirit.transform.DOMove(randomCat.transform.position,0).OnComplete(
                () =>
                {
                    spirit.transform.DOMove(_carPosition.position,3).OnComplete(()=>Destroy(spirit.gameObject));
                });
            StartCoroutine(MoveRandomSpirit());
        }
    }

    public void CompleteQuest()
    {
        _roadGame.LetsPriventFrend();
    }

    private void OnEnable()
    {
        // This subscription is paired with the removal in OnDisable.
        _popupManager.OnPopupClose += OnPopupClose;
    }

    private void OnDisable()
    {
        _popupManager.OnPopupClose -= OnPopupClose;
    }

    private void OnPopupClose(PopupId popupID)
    {
        // Once a start voice has played, later popup closes are ignored.
        if (_startVoicePlayed)
            return;

        // The && binds tighter than ||, so the voice plays when the Rate popup closes while a
        // feedback request is pending, or the PushRequest popup closes while a push request is
        // pending. It also plays when UnlockProduct closes and neither request is pending.
        if ( _feedbackRequestChecker.CheckFeedbackRequest() && popupID == PopupId.Rate ||
             (_pushRequestChecker.CheckPushRequest() && popupID == PopupId.PushRequest)||
             (!_feedbackRequestChecker.CheckFeedbackRequest() && !_pushRequestChecker.CheckPushRequest() && popupID == PopupId.UnlockProduct  ))
        {
            _startVoicePlayed = true;
            _soundManager.PlayVoice(_startBasementVoice.GetRandomItem());
        }
    }
}
