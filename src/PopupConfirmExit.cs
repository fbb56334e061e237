/*
 * Exit confirmation window: LoadMainScene quits the application when the main menu is the active
 * scene and otherwise loads the main menu.
 */
using System.Linq.Expressions;
using JetBrains.Annotations;
using Zenject;
using UnityEngine.SceneManagement;
using UnityEngine;


public class PopupConfirmExit : PopupScreenWindow
{
    [Inject]
    private readonly LevelChanger _levelChanger;

    #region Unity

    private void LoadMainScene()
    {
        // The active scene's name is compared with the enum name of LevelId.MainMenu.
        if(SceneManager.GetActiveScene().name == LevelId.MainMenu.ToString())
        {
            Application.Quit();
        }
        else
        {
            _levelChanger.StartLoadLevel(LevelId.MainMenu, true);
        }
    }

    #endregion

}
