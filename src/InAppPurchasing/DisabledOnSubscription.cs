/*
 * Keeps its game object hidden whenever a subscription is active. It checks on enable, and it
 * hides itself when a purchased product turns out to be a subscription.
 */
using UnityEngine;
using Zenject;

namespace InAppPurchasing
{
    public class DisabledOnSubscription : MonoBehaviour
    {
        [Inject] private readonly InAppController _inAppController;
        [Inject] private readonly InAppDictionary _inAppDictionary;

        private void OnEnable()
        {
            _inAppController.OnPurchaseSuccesses += PurchaseSuccessesHandler;
            // Deactivating here triggers OnDisable, which removes the purchase handler that was
            // just added.
            gameObject.SetActive(!_inAppDictionary.IsAnySubscriptionActive());
        }

        private void OnDisable()
        {
            _inAppController.OnPurchaseSuccesses -= PurchaseSuccessesHandler;
        }

        private void PurchaseSuccessesHandler(InAppProduct inAppProduct)
        {
            var productData = _inAppDictionary.GetObject(inAppProduct);
            if (productData.ProductType == UnityEngine.Purchasing.ProductType.Subscription)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
