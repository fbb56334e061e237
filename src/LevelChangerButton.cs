/*
 * Button that, when pressed, asks the injected LevelChanger to load the level set in the
 * inspector, with or without a load screen.
 */
using Zenject;
using UnityEngine;

public class LevelChangerButton : AbstractButton
{
    [Inject]
    private readonly LevelChanger _levelCanger;

    [SerializeField]
    private LevelId _levelId;

    [SerializeField]
    private bool _withLoadScreen = true;

    public LevelId LevelId
    {
        get
        {
            return _levelId;
        }
    }

    protected override void ButtonAction()
    {
        LoadLevel();
    }

    /// <summary>
    /// Virtual so subclasses can replace or extend what a press loads.
    /// </summary>
    protected virtual void LoadLevel()
    {
        _levelCanger.StartLoadLevel(_levelId, _withLoadScreen);
    }
}
