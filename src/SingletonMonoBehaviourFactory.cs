/*
 * Adds a T component to an existing GameObject through the static Instance's injected container,
 * which must be assigned before Create is called.
 */
using UnityEngine;
using Zenject;

public class SingletonMonoBehaviourFactory
{
   [Inject] private readonly DiContainer _diContainer;

   public static SingletonMonoBehaviourFactory Instance;

   public SingletonMonoBehaviourFactory() { }
   
   public static T Create<T>(GameObject go) where T : MonoBehaviour
   {
      return Instance._diContainer.InstantiateComponent<T>(go);
   }
}
