/*
 * Binds one BackButtonController in every scene except the one whose name matches LevelId.Logo's
 * enum name. The controller is built from the prefab at install time because the binding is
 * NonLazy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;


public class CommonInstaller : MonoInstaller
{
    [SerializeField] private GameObject backButtonControllerPrefab;

    public override void InstallBindings()
    {
        if (SceneManager.GetActiveScene().name != LevelId.Logo.ToString())
        {
            Container.Bind<BackButtonController>().FromComponentInNewPrefab(backButtonControllerPrefab).AsSingle().NonLazy();
        }
    }
}
