using System;
using Store;


public class FreeContentService : IContentService
{
    public FreeContentService()
    {
        // Subscribes to a static event. Nothing here removes the handler.
        Store.InAppController.OnPurchaseSuccesses += PurchaseSuccessesHandler;
    }
    
    public event Action OnUnlockAll;
    
    public bool IsPaidVersion => false;

    /// <summary>
    /// Queried on every access; nothing is cached here.
    /// </summary>
    public bool IsUnlockAll => Store.InAppController.InAppDic.GetObject<NonConcumableProductData>(InAppProduct.UnlockAll).IsPurchased.Value;
    
    private void PurchaseSuccessesHandler(Store.InAppProduct product)
    {
        // Only the UnlockAll purchase raises OnUnlockAll.
        if (product == InAppProduct.UnlockAll)
            OnUnlockAll?.Invoke();
    }
}
