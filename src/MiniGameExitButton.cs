/*
 * Sets the ads service's IsNeedAdsOnLoad flag before the base level change, and does nothing while
 * the isNOTchangeLevel pref is 1.
 */
using Advertisment;
using Zenject;
using UnityEngine;

public class MiniGameExitButton : LevelChangerButton {
    [Inject]
    private readonly IAdsService _adsService;

    protected override void LoadLevel() {
        if (PlayerPrefs.GetInt("isNOTchangeLevel") == 1)
            return;

        _adsService.IsNeedAdsOnLoad = true;
        base.LoadLevel();
    }
}
