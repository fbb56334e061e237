/*
 * Google Play manager that adds the Google Play public key to the base Unity IAP configuration
 * before initialization starts.
 */
using UnityEngine.Purchasing;

namespace Store
{
    public class GooglePlayInAppManager : UnityIAPManager
    {
        protected override ConfigurationBuilder GetConfigurationBuilder()
        {
            var builder = base.GetConfigurationBuilder();

            builder.Configure<IGooglePlayConfiguration>()
                   .SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

            return builder;
        }
    }
}
