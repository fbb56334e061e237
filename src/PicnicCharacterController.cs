/*
 * Holds the scene's characters and applies one pose to all of them at once; Start puts each into
 * its idle pose, which also starts its idle animation.
 */
using System.Collections.Generic;

using UnityEngine;

public class PicnicCharacterController : MonoBehaviour
{
    [SerializeField]
    private List<PicnicAbstractCharacter> _chars = new List<PicnicAbstractCharacter>();

    private void Start()
    {
        StandBase();
    }

    private void StandBase()
    {
        _chars.ForEach(character => character.StandIdle());
    }

    private void StandHappy()
    {
        _chars.ForEach(character => character.StandHappy());
    }

    private void StandEat()
    {
        _chars.ForEach(character => character.StandEat());
    }

    private void StandTakeEat()
    {
        _chars.ForEach(character => character.StandTakeEat());
    }
}
