/*
 * Schedules Android local notifications with the app icon by turning the absolute fire time into a
 * delay from now, and can cancel all of them.
 */
using System;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using PushNotifications;

namespace Com.Services.PushNotifications.Custom
{
    public sealed class AndroidPushService : IPushService
    {
        public AndroidPushService()
        {
            
        }

        public void CreateLocalPush(string title, string body, DateTime fireTime)
        {
            // Times at or before now are dropped without notice; a time 10 minutes ahead passes a
            // delay of about 10 minutes below.
            if (fireTime.CompareTo(DateTime.Now) <= 0)
                return;
            
            NotificationManager.SendWithAppIcon((fireTime - DateTime.Now), title, body, Color.gray, NotificationIcon.Alert);
            
        }

        public void CancelAllLocalNotifications()
        {
            NotificationManager.CancelAll();
        }
    }
}
