using UnityEngine;
using Zenject;

/// <summary>
/// A component reachable through the static Instance: the last one to wake takes it.
/// </summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
    public static T Instance { get; private set; }

    [Inject] protected DiContainer _diContainer;

    protected void Awake()
    {
        Instance = (T)this;
        OnAwake();
    }

    protected virtual void OnAwake()
    {
    }
}
