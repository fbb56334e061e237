/*
 * Answers full-version questions from the product dictionary: whether the UnlockAll product is
 * purchased, and whether a given product is that UnlockAll product.
 */
using InAppPurchasing;
using Zenject;

namespace Common.ContentService
{
    public class FullVersionInAppHandler
    {
        [Inject] private readonly InAppDictionary _inAppDictionary;

        public bool IsUnlockAll => _inAppDictionary.GetProductData<NonConcumableProductData>(InAppProduct.UnlockAll).IsPurchased;

        public bool IsInAppFullVersion(InAppProduct inAppProduct)
        {
            return InAppProduct.UnlockAll == inAppProduct;
        }
    }
}
