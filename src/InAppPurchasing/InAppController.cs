using System;
using Common.ContentService;
using UnityEngine;
using Zenject;

namespace InAppPurchasing
{
    /// <summary>
    /// The game's way to the store, on the connection-to-store screen prefab: it starts purchases
    /// once the internet check passes, shows its screen while the store works on one, and hands
    /// the store's successes on.
    /// </summary>
    public class InAppController : MonoBehaviour
    {
        [SerializeField] private GameObject _connectionToStoreScreen;

        [Inject] private readonly IInternetConnection _internetConnection;

        public IStore Store { get; private set; }

        public event Action<InAppProduct> OnPurchaseSuccesses;

        [Inject]
        private void Construct(IStore store)
        {
            Store = store;
            Store.OnPurchaseSuccesses += PurchaseSuccessesHandler;
            Store.OnConnectionStateChange += ConnectionStateChangeHandler;
        }

        private void Start()
        {
            // China builds connect from LogoLoadMainMenu, the others here.
            if (ContentServiceInstaller.BuildType != BuildType.CHINA)
            {
                Store.Connection();
            }
        }

        public void PurchaseProduct(InAppProduct product)
        {
            _internetConnection.CheckConnection(() => Store.PurchaseProduct(product), null, LostInternetMessage.buy);
        }

        public void RestorePurchases()
        {
            _internetConnection.CheckConnection(Store.RestorePurchases, null, LostInternetMessage.restore);
        }

        private void ConnectionStateChangeHandler(bool isConnecting)
        {
            _connectionToStoreScreen.SetActive(isConnecting);
        }

        private void PurchaseSuccessesHandler(InAppProduct product)
        {
            OnPurchaseSuccesses?.Invoke(product);
        }
    }
}
