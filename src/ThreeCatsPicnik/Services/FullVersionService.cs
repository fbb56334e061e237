/*
 * Reports whether the UnlockAll non-consumable product is marked as purchased in the static in-app
 * dictionary.
 */
using Store;


namespace ThreeCatsPicnik.Services
{
    public class FullVersionService
    {
        public FullVersionService()
        {
        }

        public bool IsFullVersion()
        {
            return InAppController.InAppDic.GetObject<NonConcumableProductData>(InAppProduct.UnlockAll).IsPurchased
                .Value;
        }
    }
}
