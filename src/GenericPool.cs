using System.Collections.Generic;
using UnityEngine;
using Zenject;

/// <summary>
/// A pool of copies of a sample object under a parent. The copies are made inactive up front
/// (through the container, so that they are injected, when one is given); GetObjectFromPool
/// hands out a free one active, or a new one when none is free, and ReleaseObject takes it back
/// inactive under the parent.
/// </summary>
public class GenericPool<T> where T : Component
{
    private readonly DiContainer _container;
    private readonly GameObject _sample;
    private readonly Transform _parent;
    private readonly List<T> _freeObjects = new List<T>();

    public GenericPool(DiContainer container, GameObject sample, int count, Transform parent)
    {
        _container = container;
        _sample = sample;
        _parent = parent;
        for (int i = 0; i < count; i++)
        {
            ReleaseObject(CreateObject());
        }
    }

    /// <summary>
    /// The sample's own component, to tell the pools apart.
    /// </summary>
    public T GetOrigin()
    {
        return _sample.GetComponent<T>();
    }

    public T GetObjectFromPool()
    {
        T pooledObject;
        if (_freeObjects.Count > 0)
        {
            pooledObject = _freeObjects[_freeObjects.Count - 1];
            _freeObjects.RemoveAt(_freeObjects.Count - 1);
        }
        else
        {
            pooledObject = CreateObject();
        }
        pooledObject.gameObject.SetActive(true);
        return pooledObject;
    }

    public void ReleaseObject(T pooledObject)
    {
        pooledObject.gameObject.SetActive(false);
        pooledObject.transform.SetParent(_parent);
        if (!_freeObjects.Contains(pooledObject))
        {
            _freeObjects.Add(pooledObject);
        }
    }

    private T CreateObject()
    {
        if (_container != null)
        {
            return _container.InstantiatePrefabForComponent<T>(_sample, _parent);
        }
        return Object.Instantiate(_sample, _parent).GetComponent<T>();
    }
}
