/*
 * Button that reloads whatever level the injected LevelChanger reports as current, with or without
 * a load screen.
 */
using Zenject;
using UnityEngine;

public class LevelChangerReloadSceneButton : AbstractButton
{
    [Inject]
    private readonly LevelChanger _levelCanger;

    [SerializeField]
    private bool _withLoadScreen = true;

    protected override void ButtonAction()
    {
        _levelCanger.StartLoadLevel(_levelCanger.CurrentLevel, _withLoadScreen);
    }
}
