/*
 * Apple store manager that keeps UnityIAPManager's behaviour unchanged.
 */
namespace Store
{
    public sealed class AppStoreInAppManager : UnityIAPManager
    {

    }
}
