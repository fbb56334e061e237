/*
 * Base class for store back ends. Purchase and restore requests show the store-connection overlay
 * and hand the work to the subclass's StartPurchase or StartRestorePurchases. ComplitePurchase
 * runs the product's callback, marks a non-consumable as purchased and reports the success to
 * InAppController.
 */
namespace Store
{
    public abstract class AbstractInAppManager
    {
        public void Init()
        {
            InAppController.DebugMessage("Init");
        }

        public void PurchaseProduct(InAppProduct productType)
        {
            // The purchase start goes through UnityThreadHelper's dispatcher, and the overlay is
            // shown below whenever that dispatched call runs.
            UnityThreadHelper.Dispatcher.Dispatch(() =>
            {
                StartPurchase(productType);
            });

            ShowConnectionToStore();
        }

        protected void ComplitePurchase(string productId)
        {
            AbstractProductData data = InAppController.InAppDic.GetDataByInAppId(productId);

            if (data.OnPurchaseAction != null)
            {
                data.OnPurchaseAction();
            }

            // Non-consumables record the purchase in IsPurchased, which InAppPurchaseProductButton
            // reads to show its bought text.
            if (data.ProductType == InAppProductType.NonConsumable)
            {
                (data as NonConcumableProductData).IsPurchased.Value = true;
            }

            InAppController.PurchaseSuccesses(data.InApp);
        }

        public void RestorePurchases()
        {
            ShowConnectionToStore();

            StartRestorePurchases();
        }

        protected void ShowConnectionToStore()
        {
            InAppController.ShowConnectionToStore();
        }

        protected void HideConnectionToStore()
        {
            InAppController.HideConnectionToStore();
        }

        public virtual void ShowProgressActivity() { }

        public virtual void HideProgressActivity() { }

        protected abstract void StartPurchase(InAppProduct productType);

        protected abstract void StartRestorePurchases();
    }
}
