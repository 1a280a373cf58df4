using System;
using System.Collections.Generic;
using UnityEngine;

#if UNITY_ANDROID

namespace Project.Notifications
{
    internal class AndroidLocalNotificationServiceImpl : ILocalNotificationService
    {
        private int _counter = 0;
        private Dictionary<LocalNotification, int> _items = new Dictionary<LocalNotification, int>();

        public void Init()
        {
            _counter = 0;
        }

        public void CancelAllNotifications()
        {
            foreach (var id in _items.Values)
            {
                AndroidLocalNotificationCenter.CancelNotification(id);
            }

            _items.Clear();

            _counter = 0;
        }

        public void ScheduleNotification(LocalNotification notification)
        {
            ++_counter;
            var id = _counter;

            AndroidLocalNotificationCenter.SendNotification(id, (long)(notification.scheduleTime - DateTime.Now).TotalSeconds, notification.title, notification.message, Color.white, true, false, true, string.Empty);

            _items.Add(notification, id);
        }

        public void CancelNotification(LocalNotification notification)
        {
            var id = 0;

            if (_items.TryGetValue(notification, out id))
            {
                AndroidLocalNotificationCenter.CancelNotification(id);

                _items.Remove(notification);
            }
        }
    }
}

#endif
