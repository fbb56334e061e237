/*
 * Static Create forwards to the shared Instance, whose injected container builds a new GameObject
 * holding component T; Instance must be set first.
 */
using UnityEngine;
using Zenject;

public class SingletonFactory
{
    [Inject] private readonly DiContainer _diContainer;
    
    public static SingletonFactory Instance;
    
    public static T Create<T>(string name) where T : MonoBehaviour
    {
        return Instance.CreateInner<T>(name);
    }

    private T CreateInner<T>(string name) where T : MonoBehaviour
    {
        return _diContainer.InstantiateComponentOnNewGameObject<T>(name);
    }
}
