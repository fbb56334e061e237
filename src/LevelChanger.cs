using System;
using Zenject;

/// <summary>
/// Moves between scenes: a LevelId loads the scene of the same name through the scene loader,
/// behind the load screen when asked.
/// </summary>
public class LevelChanger
{
    /// <summary>
    /// The older access; the same LevelChanger as the injected one.
    /// </summary>
    public static LevelChanger Instance { get; private set; }

    public static event Action OnLoadScreenShow;
    public static event Action OnLoadScreenHide;

    [Inject] private readonly LoadscreenManager _loadscreenManager;
    [Inject] private ZenjectSceneLoader _sceneLoader;

    /// <summary>
    /// The level loaded last; Undefined until the first load.
    /// </summary>
    public LevelId CurrentLevel { get; private set; } = LevelId.Undefined;

    /// <summary>
    /// The level loaded before CurrentLevel; Undefined while nothing was loaded before it.
    /// </summary>
    public LevelId PreviousScene { get; private set; } = LevelId.Undefined;

    public LevelChanger()
    {
        Instance = this;
    }

    public void SetSceneLoader(ZenjectSceneLoader sceneLoader)
    {
        _sceneLoader = sceneLoader;
    }

    public void StartLoadLevel(LevelId levelId, bool withLoadScreen = true)
    {
        if (!withLoadScreen)
        {
            LoadLevel(levelId);
            return;
        }

        if (OnLoadScreenShow != null)
        {
            OnLoadScreenShow();
        }

        _loadscreenManager.Show(levelId, () => LoadLevel(levelId), () =>
        {
            if (OnLoadScreenHide != null)
            {
                OnLoadScreenHide();
            }
        });
    }

    private void LoadLevel(LevelId levelId)
    {
        PreviousScene = CurrentLevel;
        CurrentLevel = levelId;
        _sceneLoader.LoadScene(levelId.ToString());
    }
}
