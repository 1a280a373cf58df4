/*
 * Asset listing named notification delays. GetDayNotificationTime turns the entry at an index into
 * a TimeSpan; for example, 1 day, 2 hours and 30 minutes gives 1.02:30:00.
 */
using System;

namespace Project.Notifications
{
    using UnityEngine;

    public class LocalDailyNotificationsInfo : ScriptableObject
    {
        [Serializable]
        public class NotificationTimers
        {
            public string Name;
            public int Days;
            public int Hours;
            public int Minutes;
        }

        public NotificationTimers[] NotificationsDelay;

        public TimeSpan GetDayNotificationTime(int index)
        {
            return new TimeSpan(NotificationsDelay[index].Days, NotificationsDelay[index].Hours, NotificationsDelay[index].Minutes, 0);
        }
    }
}
