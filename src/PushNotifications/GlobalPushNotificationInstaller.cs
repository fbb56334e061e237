using Com.Services.PushNotifications.Custom;
using UnityEngine;
using Zenject;

namespace PushNotifications
{
    /// <summary>
    /// Binds the push service of the platform the game runs on: the Android notifications on Android, the iOS
    /// service (which accepts every call and does nothing) anywhere else.
    /// </summary>
    public class GlobalPushNotificationInstaller : Installer<GlobalPushNotificationInstaller>
    {
        public override void InstallBindings()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                Container.Bind<IPushService>().To<AndroidPushService>().AsSingle();
            }
            else
            {
                Container.Bind<IPushService>().To<iOSPushService>().AsSingle();
            }
        }
    }
}
