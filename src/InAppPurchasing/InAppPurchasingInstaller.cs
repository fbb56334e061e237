using UnityEngine;
using Zenject;

namespace InAppPurchasing
{
    public static class InAppPurchasingInstaller
    {
        /// <summary>
        /// One store for every platform: GooglePlayStore (UnityStore sets its StoreType from the
        /// platform). The controller lives on the connection-to-store screen prefab.
        /// </summary>
        public static void Install(DiContainer container, GameObject connectionToStoreScreenPrefab)
        {
            container.Bind<InAppDictionary>().AsSingle();
            container.Bind<IStore>().To<GooglePlayStore>().AsSingle();
            container.Bind<InAppController>().FromComponentInNewPrefab(connectionToStoreScreenPrefab).AsSingle();
        }
    }
}
