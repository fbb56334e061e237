/*
 * Forwards a press to the drive controller, calling KompotStrike when _isKompot is set and
 * KorjStirke otherwise.
 */
using UnityEngine;
using DG.Tweening;
using Zenject;

public class ButtonDrive : AbstractButton {

    [SerializeField] private bool _isKompot;
    [SerializeField] private DrivePilesController _driveController;

    protected override void ButtonAction(){
        if (_isKompot) _driveController.KompotStrike();
        else _driveController.KorjStirke();
    }

}
