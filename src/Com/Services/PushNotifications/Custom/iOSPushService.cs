/*
 * Implements IPushService on iOS with no behaviour: creating and cancelling local notifications
 * both do nothing.
 */
using System;
using PushNotifications;

namespace Com.Services.PushNotifications.Custom
{
    public class iOSPushService : IPushService
    {
        public iOSPushService()
        {
        }

        public void CreateLocalPush(string title, string body, DateTime fireTime)
        {
        }

        public void CancelAllLocalNotifications()
        {
        }
    }
}
