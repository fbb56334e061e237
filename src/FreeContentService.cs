/*
 * Content service for ad-supported builds: ads are always on, purchases depend on the build type,
 * unlock-all status comes from the full-version handler, and OnUnlockAll fires after an UnlockAll
 * purchase succeeds.
 */
using System;
using Common.ContentService;
using InAppPurchasing;


public class FreeContentService : IContentService
{
    private readonly FullVersionInAppHandler _fullVersionInAppHandler;

    public FreeContentService(InAppController inAppController, FullVersionInAppHandler fullVersionInAppHandler)
    {
        _fullVersionInAppHandler = fullVersionInAppHandler;
        // Nothing here removes the handler.
        inAppController.OnPurchaseSuccesses += PurchaseSuccessesHandler;
    }
    
    public event Action OnUnlockAll;
    
    public bool IsPaidVersion => false;

    public BuildType BuildType => ContentServiceInstaller.BuildType;

    public bool AdsEnabled => true;

    /// <summary>
    /// Ads-only builds sell nothing.
    /// </summary>
    public bool InAppsEnabled => BuildType != BuildType.AdsOnly;

    public bool IsUnlockAll => _fullVersionInAppHandler.IsUnlockAll;
    
    /// <summary>
    /// Purchases of any other product are ignored, and the event is raised only when it has
    /// subscribers.
    /// </summary>
    private void PurchaseSuccessesHandler(InAppProduct product)
    {
        if (product == InAppProduct.UnlockAll)
            OnUnlockAll?.Invoke();
    }
}
