/*
 * Schedules a local push with a title, a body and a fire DateTime, or cancels all local
 * notifications.
 */
using System;

namespace PushNotifications
{
    public interface IPushService
    {
        void CreateLocalPush(string title, string body, DateTime fireTime);
        void CancelAllLocalNotifications();
    }
}
