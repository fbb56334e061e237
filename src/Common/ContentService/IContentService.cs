/*
 * Reports the build type, whether all content is unlocked, and whether ads and in-app purchases
 * are enabled.
 */
using System;

namespace Common.ContentService
{
    public interface IContentService
    {
        event Action OnUnlockAll;
        BuildType BuildType { get; }

        bool IsUnlockAll { get; }
        bool AdsEnabled { get; }
        bool InAppsEnabled { get; }
    }
}
