// Stand-in for the Simple Android Notifications plugin: scheduled notifications are recorded, none is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public sealed record ScheduledNotification(DateTime FireTime, TimeSpan Delay, string Title, string Message, Color SmallIconColor, NotificationIcon SmallIcon);

    public static class NotificationManager
    {
        // The notifications scheduled and not cancelled, in order.
        public static List<ScheduledNotification> Scheduled { get; } = new List<ScheduledNotification>();

        public static void SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
        {
            Scheduled.Add(new ScheduledNotification(DateTime.Now + delay, delay, title, message, smallIconColor, smallIcon));
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
        }
    }
}
