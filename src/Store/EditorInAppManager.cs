/*
 * Completes every purchase at once without contacting a store, and restoring does nothing.
 */
namespace Store
{
    public class EditorInAppManager : AbstractInAppManager
    {
        protected override void StartPurchase(InAppProduct productType)
        {
            ComplitePurchase(InAppController.InAppDic.GetObject(productType).InAppId);
        }

        protected override void StartRestorePurchases()
        {

        }
    }
}
