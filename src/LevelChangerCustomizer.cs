/*
 * Constructing this object hands the injected scene loader to the LevelChanger singleton.
 */
using UnityEngine;
using Zenject;

public class LevelChangerCustomizer
{
    public LevelChangerCustomizer(ZenjectSceneLoader sceneLoader)
    {
        LevelChanger.Instance.SetSceneLoader(sceneLoader);
    }
}
