using System;
using System.Collections.Generic;
using Localization;
using Zenject;

namespace PushNotifications
{
    /// <summary>
    /// The game's local pushes, scheduled through the platform's push service once the player agrees to
    /// them in the push request popup.
    /// </summary>
    public class PushController
    {
        /// <summary>
        /// The reminder pushes fire this many days after they are scheduled.
        /// </summary>
        private static readonly int[] ReminderDays = { 1, 3, 7 };
        private static readonly List<string> ReminderBodyKeys = new List<string> { "Service.Push.Reminder.0", "Service.Push.Reminder.1" };

        [Inject] private readonly IPushService _pushService;
        [Inject] private readonly ILocalizationController _localizationController;

        public void PushRequestConfirm()
        {
            // The pushes of an earlier confirmation are replaced, not added to.
            _pushService.CancelAllLocalNotifications();
            CreateWorkPushes();
        }

        protected virtual void CreateWorkPushes()
        {
            string title = _localizationController.GetText("Common.AppName");
            foreach (int days in ReminderDays)
            {
                CreateLocalPush(title, GetPushBody(ReminderBodyKeys), DateTime.Now.AddDays(days));
            }
        }

        /// <summary>
        /// The localized text of one of the keys, drawn at random.
        /// </summary>
        protected string GetPushBody(List<string> textKeys)
        {
            return _localizationController.GetText(textKeys.GetRandomItem());
        }

        protected void CreateLocalPush(string title, string body, DateTime fireTime)
        {
            _pushService.CreateLocalPush(title, body, fireTime);
        }
    }
}
