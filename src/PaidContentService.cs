/*
 * Content service for the premium build: everything is unlocked, there are no ads or in-app
 * purchases, and OnUnlockAll is never raised here.
 */
using System;
using Common.ContentService;

public class PaidContentService : IContentService
{
    public PaidContentService()
    {
    }

    public event Action OnUnlockAll;

    public bool IsPaidVersion => true;

    public bool IsUnlockAll => true;

    public BuildType BuildType => BuildType.Premium;

    public bool AdsEnabled => false;

    public bool InAppsEnabled => false;
}
