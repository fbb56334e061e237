/*
 * Sets the IsEnd player pref to 1, which AppleGameController.Update polls to end its game.
 */
using UnityEngine;

public class EndButton : AbstractButton
{
    protected override void ButtonAction()
    {
        PlayerPrefs.SetInt("IsEnd", 1);
    }
}
